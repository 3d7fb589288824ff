/*
 * Checks two code-update helpers: ClassVisitor, which walks a parsed C# tree and keys classes by
 * name, and XmlHelper, which writes settings to an XML file and reads them back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalsaZa.CodeUpdate;
using Microsoft.CodeAnalysis.CSharp;
using Xunit;

namespace GalsaZa.Tests.Generators
{
    public class CodeUpdateTests
    {
        [Fact]
        public void ClassVisitorCollectsClasses()
        {
            var visitor = new ClassVisitor();
            // Nested B is counted, struct S is not, and both parts of partial C share one key.
            visitor.Visit(CSharpSyntaxTree.ParseText("namespace N { class A { class B { } } partial class C { int x; } partial class C { } struct S { } }").GetRoot());

            Assert.Equal(new[] { "A", "B", "C" }, visitor.ClassList.Keys.OrderBy(k => k));
            // C's entry ends with an empty member list, although one part declares field x.
            Assert.Empty(visitor.ClassList["C"].Members);
        }

        [Fact]
        public void XmlHelperWritesAndReadsBackAnalyzerSettings()
        {
            string file = Path.GetTempFileName();
            var settings = new AnalyzerSettings
            {
                SDKConfig = new List<AnalyzerItemsList> { new AnalyzerItemsList { Framework = "net8.0", Steps = new List<Step> { new Step(), new Step() } } }
            };

            XmlHelper.SerializeToXmlFile(settings, file);
            string xml = File.ReadAllText(file);
            AnalyzerSettings read = XmlHelper.DeserializeFromXmlFile<AnalyzerSettings>(file);

            Assert.StartsWith("<?xml", xml);
            // Framework is written as a TargetFramework attribute on AnalyzerItems, and the file
            // carries no xsi namespace declaration.
            Assert.Contains("<AnalyzerItems TargetFramework=\"net8.0\">", xml);
            Assert.DoesNotContain("xmlns:xsi", xml);
            Assert.Equal("net8.0", read.SDKConfig.Single().Framework);
            Assert.Equal(2, read.SDKConfig.Single().Steps.Count);
        }
    }
}
