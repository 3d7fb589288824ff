/*
 * Runs AddToExistingProjectGenerator against a fresh copy of the WebApp project opened in
 * VisualStudioHost, with the wizard's choices preset by Generator. The tests check the generated
 * code, the Web.config entries, the ordered package installs and the project file entries. They
 * also check that a handler already in Web.config is replaced. When generation fails midway,
 * Web.config and the project file must be back to their earlier text and the created folders must
 * be gone.
 */
using System;
using System.IO;
using System.Linq;
using EnvDTE;
using GalsaZa.Mono.Tests.Wizard;
using GalsaZa.WebDav.Server.SampleGenerator;
using GalsaZa.WebDAV.Server.Wizard.Generator;
using VisualStudio.StandIn;
using Xunit;

namespace GalsaZa.Mono.Tests.VisualStudio
{
    public class AddToExistingProjectTests
    {
        /// <summary>What Connect.Exec hands on for "Add WebDAV Server" once a licence is in hand, with the wizard's choices.</summary>
        static AddToExistingProjectGenerator Generator(Project project)
        {
            // The licence text "licence-text" is what the Web.config assertions look for later.
            AddToExistingProjectGenerator generator = new AddToExistingProjectGenerator(project, "licence-text", false);
            generator.Params.Storage = StorageType.Ntfs;
            // The repository is the Storage folder under Params.ProjectRootFolder; the rollback
            // test expects no Storage folder beside the project file afterwards.
            generator.Params.RepositoryPath = Path.Combine(generator.Params.ProjectRootFolder, "Storage");
            generator.Params.AuthenticationType = AuthenticationType.Basic;
            return generator;
        }

        [Fact]
        public void ServerIsAddedToTheWebApplication()
        {
            Ui.Run(() =>
            {
                VisualStudioHost vs = new VisualStudioHost("15.0");
                Project project = Studio.OpenWebApp(vs);
                string folder = Path.GetDirectoryName(project.FullName);

                // Studio.Generate runs the generator with a progress view, as the wizard's Finish
                // does.
                Assert.True(Studio.Generate(Generator(project)));

                Assert.Contains("namespace WebApp.WebDAVServerImpl", File.ReadAllText(Path.Combine(folder, "WebDAVServerImpl", "DavSettings.cs")));
                string config = File.ReadAllText(Path.Combine(folder, "Web.config"));
                Assert.Contains("key=\"Theme\"", config);
                Assert.Contains("value=\"licence-text\"", config);
                Assert.Contains("WebApp.WebDAVServerImpl.DavHandler\"", config);
                // Assert.Equal on the sequence needs exactly these four packages, in this install
                // order, for project WebApp.
                Assert.Equal(new[] { "WebApp: GalsaZa.WebDAV.Server 9.1.5460-Beta", "WebApp: GalsaZa.WebDAV.Server.Web 9.1.5460-Beta",
                    "WebApp: System.Runtime.InteropServices.RuntimeInformation 4.3.0", "WebApp: Newtonsoft.Json 10.0.2" }, vs.Installer.Installed);
                string saved = File.ReadAllText(project.FullName);
                Assert.Contains(@"<Compile Include=""WebDAVServerImpl\DavSettings.cs"" />", saved);
                Assert.Contains(@"<Content Include=""App_Data\WebDav\Logs\WebDAVlog.txt"" />", saved);
                // No npm pre-build event may be added to the project file.
                Assert.DoesNotContain("<PreBuildEvent>npm install webdav.client", saved);
                // Only the root Web.config is edited; no nested Web.config may appear under
                // WebDAVServerImpl.
                Assert.False(File.Exists(Path.Combine(folder, "WebDAVServerImpl", "Web.config")));
            });
        }

        [Fact]
        public void HandlerAlreadyInWebConfigIsReplaced()
        {
            Ui.Run(() =>
            {
                VisualStudioHost vs = new VisualStudioHost("15.0");
                Project project = Studio.OpenWebApp(vs);
                string webConfig = Path.Combine(Path.GetDirectoryName(project.FullName), "Web.config");
                // Injects an existing handler named Old for every path and verb just before the
                // closing configuration tag.
                File.WriteAllText(webConfig, File.ReadAllText(webConfig).Replace("</configuration>",
                    "<system.webServer><handlers><add name=\"Old\" path=\"*\" verb=\"*\" type=\"Old.DavHandler, Old\" /></handlers></system.webServer></configuration>"));

                Assert.True(Studio.Generate(Generator(project)));

                // IIS refuses two handlers for the same verb and path
                string config = File.ReadAllText(webConfig);
                // Only the new handler is left; the Old entry must be gone, not kept beside it.
                Assert.Contains("WebApp.WebDAVServerImpl.DavHandler\"", config);
                Assert.DoesNotContain("Old.DavHandler", config);
            });
        }

        [Fact]
        public void FailureRollsTheProjectBack()
        {
            Ui.Run(() =>
            {
                VisualStudioHost vs = new VisualStudioHost("15.0");
                Project project = Studio.OpenWebApp(vs);
                string folder = Path.GetDirectoryName(project.FullName);
                // an OWIN project whose start-up code has no cookie sign-in to put the Basic sign-in before
                ((VSLangProj.VSProject)project.Object).References.Add("Owin");
                project.Save("");
                string startup = Path.Combine(folder, "App_Start", "StartUp.Auth.cs");
                Directory.CreateDirectory(Path.GetDirectoryName(startup));
                File.WriteAllText(startup, "namespace WebApp { public partial class Startup { } }");
                // Both files are captured before generation, so their later text can be compared
                // byte for byte.
                string config = File.ReadAllText(Path.Combine(folder, "Web.config")), projectFile = File.ReadAllText(project.FullName);
                AddToExistingProjectGenerator generator = Generator(project);

                // The ArgumentException raised during generation comes out of Generate instead of
                // a false result.
                Assert.ThrowsAny<ArgumentException>(() => Studio.Generate(generator));

                // Packages installed before the failure stay listed in the installer's record.
                Assert.NotEmpty(vs.Installer.Installed);
                Assert.Equal(config, File.ReadAllText(Path.Combine(folder, "Web.config")));
                Assert.Equal(projectFile, File.ReadAllText(project.FullName));
                Assert.False(Directory.Exists(Path.Combine(folder, "WebDAVServerImpl")));
                Assert.False(Directory.Exists(Path.Combine(folder, "Storage")));
            });
        }
    }
}
