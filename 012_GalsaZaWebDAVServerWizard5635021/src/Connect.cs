using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GalsaZa.WebDav.Server.SampleGenerator;
using GalsaZa.WebDAV.Server.Wizard;
using Microsoft.VisualStudio.CommandBars;
using Microsoft.VisualStudio.Shell.Interop;
using Extensibility;
using EnvDTE;
using EnvDTE80;
using GalsaZa.WebDAV.Server.Wizard.Forms;
using GalsaZa.WebDAV.Server.Wizard.Generator;
using LicenseManager = GalsaZa.WebDAV.Server.Wizard.RegistrationWizard.LicenseManager;

namespace GalsaZa.WebDAV.Server.Wizard5_6_3502_12
{
    /// <summary>The object for implementing an Add-in.</summary>
    /// <seealso class='IDTExtensibility2' />
    [System.Runtime.InteropServices.ProgId("GalsaZa.WebDAV.Server.Wizard5_6_3502_12")]
    public class Connect : IDTExtensibility2, IDTCommandTarget
    {
        /// <summary>
        /// Host DTE. It is set by OnConnection or by RunVsix, and every command handler reads it.
        /// </summary>
        DTE2 applicationObject;
        AddIn addInInstance;

        /// <summary>
        /// Anchor command on the target menus. New items go after it and after any items that
        /// follow it with the same caption prefix.
        /// </summary>
        private readonly Guid insertAfterCommandGuid = new Guid("{1496A755-94DE-11D0-8C3F-00C04FC2AAE2}");
        private readonly int insertAfterCommandId = 1130;

        private const string addWebDAVServerCommandId = "AddGalsaZaWebDAVServerImpl";
        private const string addCalDAVCardDAVServerCommandId = "AddGalsaZaCalDAVCardDAVServerImpl";

        private const string addWebDAVServerCommandTooltip = "Adds WebDAV support to your website. You will be able to drag-and-drop files using your favorite file manager Microsoft Windows Explorer, Mac OS X Finder, etc...";
        private const string addCalDAVCardDAVServerCommandTooltip = "Adds CalDAV/CardDAV support to your website. You will be able to drag-and-drop files using your favorite file manager Microsoft Windows Explorer, Mac OS X Finder, etc...";

        private string AddWebDAVServerMenuItemText
        {
            get
            {
                return String.Format("Add WebDAV Server Implementation (v{0})...", LicenseManager.ServerVersion);
            }
        }

        private string AddCalDAVCardDAVServerMenuItemText
        {
            get
            {
                return String.Format("Add CalDAV/CardDAV Server Implementation (v{0})...", LicenseManager.ServerVersion);
            }
        }

        /// <summary>Implements the constructor for the Add-in object.</summary>
        public Connect()
        {
        }

        /// <summary>Implements the OnConnection method of the IDTExtensibility2 interface.</summary>
        /// <param term='application'>Root object of the host application.</param>
        /// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
        /// <param term='addInInst'>Object representing this Add-in.</param>
        /// <param term='custom' />

        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            try
            {
                applicationObject = (DTE2)application;
                addInInstance = (AddIn)addInInst;

                // In UI setup mode only the references are stored. Commands and menu items are
                // created on a normal connect.
                if (connectMode == ext_ConnectMode.ext_cm_UISetup)
                    return;

                CommandBars commandBars = (CommandBars)applicationObject.CommandBars;
                Commands2 commands = (Commands2)applicationObject.Commands;

                AddMenuCommand(commandBars, commands, addWebDAVServerCommandId, AddWebDAVServerMenuItemText, addWebDAVServerCommandTooltip);
                AddMenuCommand(commandBars, commands, addCalDAVCardDAVServerCommandId, AddCalDAVCardDAVServerMenuItemText, addCalDAVCardDAVServerCommandTooltip);
            }
            catch (Exception ex)
            {
                // Failures are shown to the user rather than thrown back into the host.
                MessageBox.Show(ex.ToString(), WizardForm.FormHeader);
            }
        }

        /// <summary>
        /// Registers the command under its ProgID-qualified name and puts it on the Project menu
        /// and, where that bar exists, the Web Project Folder menu.
        /// </summary>
        private void AddMenuCommand(CommandBars commandBars, Commands2 commands, string commandId, string menuText, string menuDescription)
        {
            Command command = null;
            try
            {
                // Item throws when the name is unknown; the empty catch turns that into null so
                // the command gets created.
                command = commands.Item(addInInstance.ProgID + "." + commandId);
            }
            catch { }

            // Menu items are added only together with a new command, so reconnecting does not add
            // duplicate items.
            if (command == null)
            {
                object[] contextGuids = new object[0];
                // Registered as supported and enabled; QueryStatus narrows this for each project.
                command = commands.AddNamedCommand2(addInInstance, commandId, menuText, menuDescription, false, 1, ref contextGuids, (int)(vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled), (int)vsCommandStyle.vsCommandStylePictAndText, vsCommandControlType.vsCommandControlTypeButton);
                AddMenuItem(commandBars, "Project", command, menuText);
                // An ArgumentException for this bar is ignored, which leaves the command on the
                // Project menu only.
                try { AddMenuItem(commandBars, "Web Project Folder", command, menuText); }
                catch (ArgumentException) { }
            }
        }

        /// <summary>
        /// Places the command on the named bar after the anchor command. If the anchor is not
        /// found, insertAt stays 1 and the item goes first.
        /// </summary>
        private void AddMenuItem(CommandBars commandBars, string commandBarName, Command command, string menuText)
        {
            CommandBar projectCommandBar = commandBars[commandBarName];
            Commands2 commands = (Commands2)applicationObject.Commands;

            int insertAt = 1;
            // Controls is 1-based.
            for (int i = 1; i <= projectCommandBar.Controls.Count; i++)
            {
                string guid;
                int id;
                commands.CommandInfo(projectCommandBar.Controls[i], out guid, out id);

                if (id == insertAfterCommandId && new Guid(guid) == insertAfterCommandGuid)
                {
                    // Skips at least one control, then every control whose caption starts with the
                    // first 15 characters of menuText, so an item added earlier with that prefix
                    // stays ahead. menuText must be at least 15 characters long.
                    do
                    {
                        i++;
                    }
                    while (projectCommandBar.Controls[i].Caption.StartsWith(menuText.Substring(0, 15)));

                    // Example: anchor at position 4 and control 5 does not match, so insertAt is
                    // control 5's Index plus 1, i.e. 6.
                    insertAt = projectCommandBar.Controls[i].Index + 1; //+1 for separator.
                    break;
                }
            }
            command.AddControl(projectCommandBar, insertAt);
        }

        /// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface. Receives notification that the host application has completed loading.</summary>
        /// <param term='custom' />
        public void OnStartupComplete(ref Array custom)
        {
        }

        /// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface. Receives notification when the Add-in is being unloaded.</summary>
        /// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
        /// <param term='custom' />
        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            // Commands are removed only on host shutdown or when the user unloads the add-in.
            // Other modes leave them registered.
            switch (disconnectMode)
            {
                case ext_DisconnectMode.ext_dm_HostShutdown:
                case ext_DisconnectMode.ext_dm_UserClosed:
                    DeleteCommand(addWebDAVServerCommandId);
                    DeleteCommand(addCalDAVCardDAVServerCommandId);
                    break;
            }
        }

        private void DeleteCommand(string commandId)
        {
            // Uses the same ProgID-qualified name as AddMenuCommand.
            Command command1 = applicationObject.Commands.Item(addInInstance.ProgID + "." + commandId);
            if (command1 != null)
            {
                command1.Delete();
            }
        }

        /// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface. Receives notification when the collection of Add-ins has changed.</summary>
        /// <param term='custom' />
        public void OnAddInsUpdate(ref Array custom)
        {
        }

        /// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface. Receives notification that the host application is being unloaded.</summary>
        /// <param term='custom' />
        public void OnBeginShutdown(ref Array custom)
        {
        }

        /// <summary>Implements the Exec method of the IDTCommandTarget interface. This is called when the command is invoked.</summary>
        /// <param term='cmdName'>The name of the command to execute.</param>
        /// <param term='executeOption'>Describes how the command should be run.</param>
        /// <param term='VariantIn'>Parameters passed from the caller to the command handler.</param>
        /// <param term='variantOut'>Parameters passed from the command handler to the caller.</param>
        /// <param term='handled'>Informs the caller if the command was handled or not.</param>
        /// <seealso class='QueryStatus' />
        public void Exec(string cmdName, vsCommandExecOption executeOption, ref object VariantIn, ref object variantOut, ref bool handled)
        {
            try
            {
                // Stays unhandled unless the name matches below.
                handled = false;
                if (executeOption != vsCommandExecOption.vsCommandExecOptionDoDefault)
                    return;                
                // The "VSIX" test comes first, so calls from RunVsix match without reading
                // addInInstance, which RunVsix does not set.
                if (cmdName.StartsWith("VSIX") || cmdName == addInInstance.ProgID + "." + addWebDAVServerCommandId || cmdName == addInInstance.ProgID + "." + addCalDAVCardDAVServerCommandId)
                {
                    handled = true;
                    // Without a selected project nothing happens. Likewise, no form opens when
                    // GetLicense returns null.
                    Project currentProject = getActiveProject();
                    if (currentProject == null)
                        return;
                    string license = LicenseManager.GetLicense(false);
                    if (license == null)
                        return;

                    // Both name forms contain the command id. The WebDAV id selects WebDav and any
                    // other name selects CalDAVCardDAV.
                    WizardForm frm = new WizardForm(cmdName.IndexOf(addWebDAVServerCommandId) != -1 ? WizardType.WebDAVServer : WizardType.CalDAVCardDAVServer);
                    frm.ProjectFile = currentProject.GetFullPath();
                    frm.Generator = new AddToExistingProjectGenerator(currentProject, license, cmdName.IndexOf(addWebDAVServerCommandId) == -1);
                    frm.Project = currentProject;

                    // This is a culture-sensitive string comparison, not a numeric one: "4.5"
                    // sorts before "4.5.1" and is rejected, while "4.6" sorts after it and is
                    // accepted.
                    if (String.Compare(frm.Generator.Params.TargetFramework, "4.5.1") < 0)
                    {
                        MessageBox.Show("Only framework 4.5.1 and above is supported", WizardForm.FormHeader);
                        return;
                    }

                    // Must run before the dialog so the generator sees the adjusted DLL paths.
                    Connect.SetCorrectDotNetVersionBinFolder(frm.Generator.Params);

                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
		}


        /// <summary>Implements the Bin folders paths update for ext different .NET version</summary>
        /// <param term='param'>Param.</param>
        /// 
		internal static void SetCorrectDotNetVersionBinFolder(ProcessingParams param)
        {
            // Rewrites the ".Net 4.0" folder in each DLL path to the first three characters of
            // TargetFramework, e.g. "4.6.1" gives ".Net 4.6". If that file is absent, the WebDav
            // DLL falls back to ".Net 4.5.1" (the Collab library now comes as a package). TargetFramework
            // needs at least three characters, and paths without ".Net 4.0" stay unchanged.
            string BinPath = param.PathToGalsaZaWebDavDll.Replace(".Net 4.0", ".Net " + param.TargetFramework.Substring(0, 3));
            if (System.IO.File.Exists(BinPath))
                param.PathToGalsaZaWebDavDll = BinPath;
            else
                param.PathToGalsaZaWebDavDll = param.PathToGalsaZaWebDavDll.Replace(".Net 4.0", ".Net 4.5.1");

        }

        /// <summary>Implements the QueryStatus method of the IDTCommandTarget interface. This is called when the command's availability is updated</summary>
        /// <param term='commandName'>The name of the command to determine state for.</param>
        /// <param term='neededText'>Text that is needed for the command.</param>
        /// <param term='status'>The state of the command in the user interface.</param>
        /// <param term='commandText'>Text requested by the neededText parameter.</param>
        /// <seealso class='Exec' />
        /// 
        public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
        {
            // Only plain status requests are answered; text requests leave status untouched.
            if (neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
            {
                if (commandName == addInInstance.ProgID + "." + addWebDAVServerCommandId || commandName == addInInstance.ProgID + "." + addCalDAVCardDAVServerCommandId)
                {
                    // Unsupported by default, so the command is hidden when there is no project or
                    // the project is not a web project.
                    status = vsCommandStatus.vsCommandStatusUnsupported;
                    Project currentProject = getActiveProject();
                    if (currentProject == null)
                    {
                        return;
                    }
                    List<Guid> projectTypes = currentProject.GetProjectTypeGuids();

                    // A project counts as web if it is a Web Site project, or a C# project that is
                    // also a Web Application or Mvc2 project.
                    bool isWeb = projectTypes.Contains(EnvDTEProjectType.WebSite) || (projectTypes.Contains(EnvDTEProjectType.CSharp) && (projectTypes.Contains(EnvDTEProjectType.WebApplication) || projectTypes.Contains(EnvDTEProjectType.Mvc2)));
                    if (isWeb)
                    {
                        status = vsCommandStatus.vsCommandStatusSupported;
                        // Stays visible but disabled once the server code is already in the
                        // project.
                        if (!AddToExistingProjectGenerator.IsWebDavAlreadyAdded(currentProject))
                            status |= vsCommandStatus.vsCommandStatusEnabled;

                    }
                }
            }
        }

        private Project getActiveProject()
        {
            // Only the first selected project is used. Returns null when nothing is selected or
            // the selection is not a Project.
            if (applicationObject == null || applicationObject.ActiveSolutionProjects == null || ((Object[])applicationObject.ActiveSolutionProjects).Length < 1)
                return null;
            return ((Object[])applicationObject.ActiveSolutionProjects)[0] as Project;
        }

        /// <summary>
        /// Entry point that reuses Exec. The "VSIX" prefix routes the call past the
        /// ProgID-qualified name checks.
        /// </summary>
        public void RunVsix(DTE2 application, string commandId)
        {
            Object txtIn = null;
            Object txtOut = null;
            bool bHandled = false;

            // Stored for getActiveProject, which reads applicationObject.
            applicationObject = application;
            Exec("VSIX" + commandId, vsCommandExecOption.vsCommandExecOptionDoDefault, ref txtIn, ref txtOut, ref bHandled);
        }
    }

    /// <summary>
    /// Process-wide holder for domain, local group and local user lists. Each list stays null until
    /// assigned, and the Formed properties report whether it has been.
    /// </summary>
    internal sealed class DataSingleton
    {
        static readonly DataSingleton instance = new DataSingleton();

        private List<string> localGroups = null;
        private List<string> localUsers = null;
        private List<string> domainList;

        /// <summary>
        /// An explicit static constructor keeps the type from being marked beforefieldinit, so
        /// instance is created on first use of the type.
        /// </summary>
        static DataSingleton()
        {
        }

        private DataSingleton()
        {
        }

        public static DataSingleton Instance
        {
            get
            {
                return instance;
            }
        }
        public bool DomainListFormed { get { return (domainList != null); } }
        public List<string> DomainList { get { return domainList; } set { domainList = value; } }
        public List<string> LocalGroups { get { return localGroups; } set { localGroups = value; } }
        public List<string> LocalUsers { get { return localUsers; } set { localUsers = value; } }
        public bool GroupListFormed { get { return (localGroups != null); } }
        public bool UserListFormed { get { return (localUsers != null); } }
    }
}
