/*
 * Loads the Connect add-in into VisualStudioHost and checks the status of its commands as the
 * selected project changes. For a fresh web application, both the WebDAV and CalDAV/CardDAV
 * commands are supported and enabled. After a reference to the server assembly is added, the
 * WebDAV command is only supported. For a project whose ProjectTypeGuids lacks the web
 * application's first GUID, it is unsupported.
 */
using System.IO;
using EnvDTE;
using GalsaZa.Mono.Tests.Wizard;
using GalsaZa.WebDAV.Server.Wizard5_6_3502_12;
using VisualStudio.StandIn;
using Xunit;

namespace GalsaZa.Mono.Tests.VisualStudio
{
    public class ConnectTests
    {
        [Fact]
        public void CommandsAreEnabledOnlyForAWebProjectWithoutTheServer()
        {
            Ui.Run(() =>
            {
                VisualStudioHost vs = new VisualStudioHost("15.0");
                Project web = Studio.OpenWebApp(vs);
                vs.LoadAddIn(typeof(Connect));
                const string command = "GalsaZa.WebDAV.Server.Wizard5_6_3502_12.AddGalsaZaWebDAVServerImpl";
                // Status is compared exactly, so "enabled" means both flags together.
                vsCommandStatus enabled = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;

                Assert.Equal(enabled, vs.QueryStatus(command));
                Assert.Equal(enabled, vs.QueryStatus("GalsaZa.WebDAV.Server.Wizard5_6_3502_12.AddGalsaZaCalDAVCardDAVServerImpl"));

                ((VSLangProj.VSProject)web.Object).References.Add("GalsaZa.WebDAV.Server, Version=9.1.5460.0");
                Assert.Equal(vsCommandStatus.vsCommandStatusSupported, vs.QueryStatus(command));

                string library = Path.Combine(Path.GetDirectoryName(web.FullName), "Library.csproj");
                // Copies the web project with that first GUID removed from ProjectTypeGuids, then
                // adds and selects the copy.
                File.WriteAllText(library, File.ReadAllText(web.FullName).Replace("<ProjectTypeGuids>{349c5851-65df-11da-9384-00065b846f21};", "<ProjectTypeGuids>"));
                vs.Select(vs.Solution.AddFromFile(library, false));
                Assert.Equal(vsCommandStatus.vsCommandStatusUnsupported, vs.QueryStatus(command));
            });
        }
    }
}
