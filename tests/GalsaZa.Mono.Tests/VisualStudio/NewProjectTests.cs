/*
 * Runs NewProjectGenerator for a C# IIS project on framework 4.6.1, with NTFS storage under the
 * project folder. It then checks the generated settings code, Web.config, the MSBuild project
 * items and properties, and the solution the generator creates and registers in VisualStudioHost.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GalsaZa.Mono.Tests.Wizard;
using GalsaZa.WebDav.Server.SampleGenerator;
using GalsaZa.WebDAV.Server.Wizard.Generator;
using VisualStudio.StandIn;
using Xunit;

namespace GalsaZa.Mono.Tests.VisualStudio
{
    public class NewProjectTests
    {
        [Fact]
        public void NewProjectIsGeneratedFromTheTemplatesAndAddedToANewSolution()
        {
            Ui.Run(() =>
            {
                VisualStudioHost vs = new VisualStudioHost("15.0");
                // The project folder is MyDav inside a fresh temp folder; the solution is expected
                // one level above it.
                string location = Path.Combine(Studio.NewFolder(), "MyDav");
                // what WebDavWizard.Execute hands on for the C# WebDAV template once a licence is in hand
                NewProjectGenerator generator = new NewProjectGenerator(vs.Dte, "MyDav", location, "MySolution", "4.6.1", "licence-text",
                    HostingEnvironment.IIS, LanguageType.CSharp, false);
                // the wizard's choices
                generator.Params.Storage = StorageType.Ntfs;
                generator.Params.RepositoryPath = Path.Combine(location, "Storage");

                Assert.True(Studio.Generate(generator));

                string settings = File.ReadAllText(Path.Combine(location, "DavSettings.cs"));
                Assert.Contains("namespace MyDav", settings);
                Assert.Contains("License = @\"licence-text\"", settings);
                // Although RepositoryPath is the absolute location\Storage, the settings hold the
                // app-relative "~/Storage".
                Assert.Contains("Repository = @\"~/Storage\"", settings);
                Assert.DoesNotContain("ExampleOnly", settings);
                // ClientAppSrc must not be generated, while the Storage folder must exist.
                Assert.False(Directory.Exists(Path.Combine(location, "ClientAppSrc")));
                Assert.True(Directory.Exists(Path.Combine(location, "Storage")));
                Assert.Contains("MyDav.DavHandler, MyDav", File.ReadAllText(Path.Combine(location, "Web.config")));

                // Elements of this project file sit in the MSBuild namespace, so names without it
                // would match nothing.
                XNamespace x = "http://schemas.microsoft.com/developer/msbuild/2003";
                XDocument project = XDocument.Load(Path.Combine(location, "MyDav.csproj"));
                // Compile and Content items must be exactly these four, in document order.
                Assert.Equal(new[] { "DavSettings.cs", @"Settings\SampleInfo.cs", "Web.config", @"App_Data\WebDav\Logs\WebDAVlog.txt" },
                    project.Descendants().Where(e => e.Name == x + "Compile" || e.Name == x + "Content").Select(e => (string)e.Attribute("Include")));
                Assert.Equal("v4.6.1", project.Descendants(x + "TargetFrameworkVersion").Single().Value);
                Assert.Equal("Library", project.Descendants(x + "OutputType").Single().Value);
                // The first HintPath must point into the solution's packages folder, one level
                // above the project.
                Assert.Contains(@"..\packages\GalsaZa.WebDAV.Server.9.1.5460-Beta\lib\", project.Descendants(x + "HintPath").Select(h => h.Value).First());
                Assert.Empty(project.Descendants(x + "ProjectReference"));
                // Only MyDav.csproj is left; no framework-specific variant remains beside it.
                Assert.False(File.Exists(Path.Combine(location, "MyDav.4.5.csproj")));

                // For location temp\vs-…\MyDav, the solution must be temp\vs-…\MySolution.sln.
                Assert.Equal(Path.Combine(Path.GetDirectoryName(location), "MySolution.sln"), vs.Solution.FullName);
                Assert.Contains(@"""MyDav"", ""MyDav\MyDav.csproj""", File.ReadAllText(vs.Solution.FullName));
                Assert.Equal("MyDav", vs.Dte.Solution.Projects.Item(1).Name);
            });
        }
    }
}
