using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using GalsaZa.WebDav.VSCode.SampleBuild;
using Xunit;

namespace GalsaZa.Tests.Generators
{
    /// <summary>
    /// Runs the sample builder (022) as a program on the model folder in tests/data/Generators/Model.
    /// </summary>
    public class SampleBuildTests
    {
        /// <summary>
        /// CallerFilePath gives this source file's path at compile time: two levels up from
        /// tests/GalsaZa.Tests/Generators is tests, then data/Generators/Model.
        /// </summary>
        private static string ModelDir([CallerFilePath] string thisFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", "..", "data", "Generators", "Model"));
        }

        private static int Build(string modelPath, string samplePath, string storageType, out string output)
        {
            // Uses the dotnet host that runs the tests when DOTNET_HOST_PATH is set, otherwise
            // dotnet from PATH.
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // The first argument is the builder's assembly, which dotnet runs as a program; the
            // rest are key=value settings.
            foreach (string arg in new[] { typeof(GenerateSample).Assembly.Location, "modelPath=" + modelPath, "samplePath=" + samplePath,
                "projectName=MyDav", "storageType=" + storageType, "authenticationType=Basic", "clientUIDemoPageType=VueJs" })
            {
                start.ArgumentList.Add(arg);
            }
            using (Process process = Process.Start(start))
            {
                string error = process.StandardError.ReadToEndAsync().Result;
                // Output is stdout followed by stderr, which the broken-template test searches.
                output = process.StandardOutput.ReadToEnd() + error;
                process.WaitForExit();
                // Success is exit code 0; the broken-template test expects 1.
                return process.ExitCode;
            }
        }

        private static string NewDir()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "galsaza-gen-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        [Fact]
        public void MainWritesProcessedProject()
        {
            string samplePath = NewDir();
            // Ntfs storage fills App_Data/WebDav/Storage with the model's sample files.
            Assert.Equal(0, Build(ModelDir(), samplePath, "Ntfs", out string output));

            string project = Path.Combine(samplePath, "MyDav");
            string code = File.ReadAllText(Path.Combine(project, "DavSettings.cs"));
            // The model's namespace and project file are renamed after the project name MyDav.
            Assert.Contains("namespace MyDav", code);
            Assert.Contains("Project = \"MyDav\"", code);
            Assert.Contains("Ui = \"VueJs\"", code);
            Assert.Contains("public const bool Uncommented = true;", code);
            Assert.DoesNotContain("//!", code);
            Assert.DoesNotContain("Dropped", code);
            Assert.DoesNotContain("ExampleOnly", code);
            Assert.EndsWith("}", code.Trim());

            Assert.Contains("<RootNamespace>MyDav</RootNamespace>", File.ReadAllText(Path.Combine(project, "MyDav.csproj")));
            // The model's own project file is not copied across.
            Assert.False(File.Exists(Path.Combine(project, "GalsaZa.WebDav.Server.NetCoreSampleModel.csproj")));
            Assert.True(File.Exists(Path.Combine(project, "App_Data", "WebDav", "Storage", "Welcome.txt")));
            Assert.True(File.Exists(Path.Combine(project, "ClientAppSrc", "App.js")));
            Assert.True(File.Exists(Path.Combine(project, "ClientAppSrc", "src", "styles", "site.css")));
        }

        /// <summary>
        /// The builder's GenerateSample over 011 for a Web (IIS) project, which keeps the model's
        /// project file: its items in subfolders and the App_Data files are listed.
        /// </summary>
        [Fact]
        public void WebProjectFileListsSubfolderAndAppDataItems()
        {
            string project = Path.Combine(NewDir(), "MyDav");
            GenerateSample sample = new GenerateSample
            {
                ModelDir = ModelDir(),
                OutputDir = project,
                ProjectRootFolder = project,
                ProjectName = "MyDav",
                Hosting = "IIS",
                Storage = "Ntfs",
                RepositoryPath = Path.Combine(project, "App_Data", "WebDav", "Storage"),
                SqlConnectionString = string.Empty,
                GenerateStorage = true,
                PopulateWithSampleData = true
            };
            Assert.True(sample.Execute());

            XNamespace x = "http://schemas.microsoft.com/developer/msbuild/2003";
            // Expected items in this order, with backslash paths for items in subfolders and under
            // App_Data.
            Assert.Equal(new[] { "DavSettings.cs", @"Settings\SampleInfo.cs", "web.config", @"App_Data\WebDav\Storage\Welcome.txt", @"App_Data\WebDav\Logs\WebDAVlog.txt" },
                XDocument.Load(Path.Combine(project, "MyDav.csproj")).Descendants().Where(e => e.Name == x + "Compile" || e.Name == x + "Content").Select(e => (string)e.Attribute("Include")));
        }

        [Fact]
        public void TemplateThatFailsToCompileExitsWithError()
        {
            string model = NewDir();
            // Copies only the model's top-level files, since GetFiles does not recurse.
            foreach (string file in Directory.GetFiles(ModelDir()))
            {
                File.Copy(file, Path.Combine(model, Path.GetFileName(file)));
            }
            // A template whose expression names an undefined symbol, so compiling it fails.
            File.WriteAllText(Path.Combine(model, "Broken.cs"), "<#@ template language=\"C#\" #>\nclass Broken { string s = \"<#= NoSuchName #>\"; }\n");

            // Exit code 1, with output that names both the file and the unknown symbol.
            Assert.Equal(1, Build(model, NewDir(), "Ntfs", out string output));
            Assert.Contains("Broken.cs", output);
            Assert.Contains("NoSuchName", output);
        }

        [Fact]
        public void ExistingWebConfigIsMerged()
        {
            string samplePath = NewDir();
            string webConfig = Path.Combine(Directory.CreateDirectory(Path.Combine(samplePath, "MyDav")).FullName, "web.config");
            // A web.config with one connection string, placed before the run where the builder
            // writes its project.
            File.WriteAllText(webConfig, "<configuration><connectionStrings><add name=\"Existing\" connectionString=\"x\" /></connectionStrings></configuration>");

            Assert.Equal(0, Build(ModelDir(), samplePath, "Ntfs", out string output));

            string merged = File.ReadAllText(webConfig);
            Assert.Contains("name=\"Existing\"", merged);
            // The merge keeps the existing entry and adds the RepositoryPath setting with forward
            // slashes.
            Assert.Contains("key=\"RepositoryPath\" value=\"App_Data/WebDav/Storage\"", merged);
        }

        /// <summary>
        /// For .NET Core hosting the database step is the LocalDB connection string handed to the
        /// templates (the sample creates its database when it runs); there is no LocalDB here.
        /// </summary>
        [Fact]
        public void DbStorageGetsLocalDbConnectionString()
        {
            string samplePath = NewDir();
            Assert.Equal(0, Build(ModelDir(), samplePath, "Db", out string output));

            string code = File.ReadAllText(Path.Combine(samplePath, "MyDav", "DavSettings.cs"));
            Assert.Contains("Storage = \"Db\"", code);
            // The connection string names LocalDB and a database WebDav- followed by fourteen
            // digits; the pattern's four backslashes match two in the written code.
            Assert.Matches(@"Db = @""Server=\(localdb\)\\\\;Database=WebDav-\d{14};", code);
            // Db storage writes no sample files to the storage folder.
            Assert.False(File.Exists(Path.Combine(samplePath, "MyDav", "App_Data", "WebDav", "Storage", "Welcome.txt")));
        }
    }
}
