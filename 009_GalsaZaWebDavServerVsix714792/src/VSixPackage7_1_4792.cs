/*
 * A Visual Studio package that adds two context menu commands, one for a WebDAV server
 * implementation and one for a CalDAV/CardDAV one, and passes the chosen command to a wizard
 * assembly found through the registry. Initialize registers both commands with one click handler
 * and one status handler. If a per-user registry value named after the Visual Studio version
 * exists, Initialize also reorders the commands on two command bars and then deletes that value,
 * so the reordering does not run again. Before a menu shows, and again on click, the active
 * project is classified into a ProjectStatus, and only WebDavCanBeAdded enables the command or
 * lets the wizard run. The classification reads project type GUIDs through the automation object
 * acting as a COM service provider.
 */
namespace GalsaZa.WebDav.Server.Vsix7_1_4792
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.ComponentModel.Design;
    using System.Collections.Generic;
    using System.Linq;

    using EnvDTE80;
    using EnvDTE;

    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.Win32;
    using System.IO;
    using System.Windows.Forms;


    /// <summary>
    /// This is the class that represents the package for this extension.
    ///
    /// This class derives from the Package class that provides the 
    /// implementation of the IVsPackage interface and uses the registration attributes
    /// defined in the framework to register itself and its components with 
    /// the shell.
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [InstalledProductRegistration("#110", "#112", "7.1.4792", IconResourceID = 400)]
    // This attribute is needed to let the shell know that this package exposes some menus.
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [Guid(GuidList.guidVSPackage2012PkgString)]
    [ProvideAutoLoad("{f1536ef8-92ec-443c-9ed7-fdadf150da82}")]
    public sealed class VSixPackage7_1_4792 : Package
    {
        /// <summary>
        /// Caption prefix shared by the menu items of this extension.
        /// </summary>
        private static string startOfCaption;

        /// <summary>
        /// Registry key that marks the Visual Studio versions whose menus still have to be arranged.
        /// </summary>
        private const string regVersionKey = @"SOFTWARE\GalsaZa\WebDAV Server Engine .NET\7.1.4792";

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require 
        /// any Visual Studio service because at this point the package object is created but 
        /// not sited yet inside Visual Studio environment. The place to do all the other 
        /// initialization is the Initialize method.
        /// </summary>
        public VSixPackage7_1_4792()
        {
            // Debug.WriteLine is compiled only into builds that define DEBUG, so this trace has no
            // effect in release builds.
            Debug.WriteLine(string.Format("Entering constructor for: {0}", this.ToString()));
        }

        /////////////////////////////////////////////////////////////////////////////
        // Overriden Package Implementation

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        protected override void Initialize()
        {
            Debug.WriteLine(string.Format("Entering Initialize() of: {0}", this.ToString()));
            base.Initialize();

            // When the shell offers no OleMenuCommandService, neither command is registered and
            // the menu reordering below is skipped as well.
            OleMenuCommandService mcs = this.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (null != mcs)
            {
                // Create the command for the menu item.
                CommandID menuCommandID = new CommandID(GuidList.guidWizardPackage2010Project, (int)PkgCmdIDList.AddGalsaZaWebDAVServerImpl);
                // Both commands share MenuItemCallback and the status handler; the callback tells
                // them apart by the sender's CommandID.ID, 0x100 or 0x101.
                OleMenuCommand menuItem = new OleMenuCommand(MenuItemCallback, menuCommandID);
                menuItem.BeforeQueryStatus += new EventHandler(queryStatusMenuCommand_BeforeQueryStatus);
                mcs.AddCommand(menuItem);

                CommandID menuCalCommandID = new CommandID(GuidList.guidWizardPackage2010Project, (int)PkgCmdIDList.AddGalsaZaCalDAVCardDAVServerImpl);
                OleMenuCommand menuCalItem = new OleMenuCommand(MenuItemCallback, menuCalCommandID);
                menuCalItem.BeforeQueryStatus += new EventHandler(queryStatusMenuCommand_BeforeQueryStatus);
                mcs.AddCommand(menuCalItem);

                try
                {
                    // The automation object supplies both the Version string, used as the registry
                    // value name, and the CommandBars that get rearranged.
                    DTE2 _applicationObject = GetGlobalService(typeof(DTE)) as DTE2; 

                    // Arranging runs only when the per-user key holds a value named after this
                    // Visual Studio version. SortCurrentItem deletes that value, so later loads
                    // skip this block.
                    if (!IsConfiguredDuringFirstRun(_applicationObject.Version))
                    {
                        // Each caption is placed on both the Project bar and the Web Project
                        // Folder bar, and on each bar the WebDAV pass runs before the
                        // CalDAV/CardDAV pass.
                        SortCurrentItem(_applicationObject, "Project", "Add WebDAV Server Implementation 7.1.4792...");
                        SortCurrentItem(_applicationObject, "Web Project Folder", "Add WebDAV Server Implementation 7.1.4792...");

                        SortCurrentItem(_applicationObject, "Project", "Add CalDAV/CardDAV Server Implementation 7.1.4792...");
                        SortCurrentItem(_applicationObject, "Web Project Folder", "Add CalDAV/CardDAV Server Implementation 7.1.4792...");
                    }
                }
                catch (Exception ex)
                {
                    // A failure while arranging menus is shown to the user instead of stopping
                    // package load, and the commands registered above stay in place.
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Moves the control whose caption equals commandText down past neighbouring controls that
        /// share its 15-character prefix and whose captions come before it under string.CompareTo.
        /// For "Add WebDAV Server Implementation 7.1.4792..." the prefix is "Add WebDAV Serv", and
        /// for the CalDAV/CardDAV caption it is "Add CalDAV/Card". Each call therefore only matches
        /// controls that share the prefix of its own caption. Afterwards it clears the version
        /// value and removes separators.
        /// </summary>
        private static void SortCurrentItem(DTE2 dte, string commandBarName, string commandText)
        {
            Microsoft.VisualStudio.CommandBars.CommandBars bars = (Microsoft.VisualStudio.CommandBars.CommandBars)dte.CommandBars;
            Microsoft.VisualStudio.CommandBars.CommandBar projectMenu = bars[commandBarName];

            // Keeps the first 15 characters of the caption as the shared prefix that
            // IsGalsaZaControl matches; the caption must be at least 15 characters long.
            startOfCaption = commandText.Remove(15);

            int currentIndex = 0;
            Microsoft.VisualStudio.CommandBars.CommandBarControl currentItem = null;

            // Controls and Index are 1-based in the CommandBars model. If no caption matches,
            // currentIndex stays 0 and currentItem stays null.
            foreach (Microsoft.VisualStudio.CommandBars.CommandBarControl item in projectMenu.Controls)
            {
                if (item.Caption.Equals(commandText))
                {
                    currentIndex = item.Index;
                    currentItem = item;
                    // A control that begins a group draws a separator above itself. Clearing
                    // BeginGroup when the control just above shares the prefix keeps related items
                    // in one group.
                    if (currentItem.BeginGroup)
                        if (IsGalsaZaControl(projectMenu.Controls[currentIndex - 1]))
                            currentItem.BeginGroup = false;

                    break;
                }
            }

            int newIndex = currentIndex;

            // The loop advances while the next control shares the prefix and commandText compares
            // greater than that control's caption. Example: with the item at 5 and a matching
            // caption at 6 that sorts earlier, newIndex becomes 6 and the loop then tests position
            // 7.
            while (IsGalsaZaControl(projectMenu.Controls[newIndex + 1]) && commandText.CompareTo(projectMenu.Controls[newIndex + 1].Caption) > 0)
            {
                newIndex++;
            }

            if (currentIndex != newIndex)
                if (currentItem != null) currentItem.Move(projectMenu, newIndex);

            // The first call deletes the version value; later calls during the same Initialize
            // find no value and only check whether the key can be removed.
            SetMenuWasCustomized(dte.Version);

            // This runs after the move because the move can leave a group-starting control
            // directly below another control with the same prefix.
            RemoveExtraSeparators(projectMenu);

        }

        /// <summary>
        /// Clears BeginGroup on every control with the current prefix whose upper neighbour also
        /// has that prefix, so only the first control in a run of such controls keeps its
        /// separator. The prefix is the one set by the latest SortCurrentItem call.
        /// </summary>
        private static void RemoveExtraSeparators(Microsoft.VisualStudio.CommandBars.CommandBar projectMenu)
        {
            Microsoft.VisualStudio.CommandBars.CommandBarControl control;
            for (int i = 1; i <= projectMenu.Controls.Count; i++)
            {
                control = projectMenu.Controls[i];
                if (control.BeginGroup && IsGalsaZaControl(control))
                {
                    bool condition1 = IsGalsaZaControl(projectMenu.Controls[i - 1]);

                    if (condition1)
                    {
                        control.BeginGroup = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the per-user key is missing or holds no value named dteversion; only a
        /// value that is present makes Initialize arrange the menus.
        /// </summary>
        private static bool IsConfiguredDuringFirstRun(string dteversion)
        {
            using (RegistryKey regVersion = Registry.CurrentUser.OpenSubKey(regVersionKey))
            {
                if (regVersion == null)
                    return true;

                return regVersion.GetValue(dteversion) == null;
            }
        }

        /// <summary>
        /// Removes the value named dteversion and then, once the key holds no values at all,
        /// deletes the key itself from its parent.
        /// </summary>
        private static void SetMenuWasCustomized(string dteversion)
        {
            bool isRemoveKey = false;

            // CreateSubKey opens the key writable and creates it if absent, so DeleteValue can
            // run. A newly created key has no values and is removed again below.
            using (RegistryKey regVersion = Registry.CurrentUser.CreateSubKey(regVersionKey))
            {
                if (regVersion != null)
                {
                    if (regVersion.GetValue(dteversion) != null)
                        regVersion.DeleteValue(dteversion);

                    isRemoveKey = regVersion.GetValueNames().Length == 0;
                }
            }

            if (isRemoveKey)
            {
                // Splitting at the last backslash gives the parent SOFTWARE\GalsaZa\WebDAV Server
                // Engine .NET and the child 7.1.4792. The parent is opened writable because
                // DeleteSubKey needs write access.
                int lastSlash = regVersionKey.LastIndexOf('\\');
                string regKey = regVersionKey.Remove(lastSlash);
                string regSubKey = regVersionKey.Substring(lastSlash + 1);

                using (RegistryKey regCurrentUser = Registry.CurrentUser.OpenSubKey(regKey, true))
                {
                    if (regCurrentUser != null)
                        regCurrentUser.DeleteSubKey(regSubKey);
                }
            }
        }

        /// <summary>
        /// Matches by caption prefix only, using the prefix stored by the most recent
        /// SortCurrentItem call.
        /// </summary>
        private static bool IsGalsaZaControl(Microsoft.VisualStudio.CommandBars.CommandBarControl control)
        {
            return control.Caption.StartsWith(startOfCaption);
        }

        /// <summary>
        /// This function is the callback used to execute a command when the a menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // Re-checks the active project with the same rules the status handler uses; any
                // status other than WebDavCanBeAdded shows a message and stops.
                ProjectStatus projectStatus = WebDavCanBeAdded();

                if (projectStatus != ProjectStatus.WebDavCanBeAdded)
                {
                    switch (projectStatus)
                    {
                        case ProjectStatus.WebDavAlreadyAdded:
                            System.Windows.Forms.MessageBox.Show(
                                "WebDAV server implementation cannot be added to this project because it was already added.",
                                "GalsaZa WebDAV Server Engine v7.1.4792");
                            break;
                        // WrongLanguage and WrongProjectType show the same text.
                        case ProjectStatus.WrongLanguage:
                            System.Windows.Forms.MessageBox.Show(
                                "WebDAV server implementation can be added to C# Web applications and Web sites only.",
                                "GalsaZa WebDAV Server Engine v7.1.4792");
                            break;
                        case ProjectStatus.WrongProjectType:
                            System.Windows.Forms.MessageBox.Show(
                                "WebDAV server implementation can be added to C# Web applications and Web sites only.",
                                "GalsaZa WebDAV Server Engine v7.1.4792");
                            break;                        
                    }
                    return;
                }
                
                string wizardPath;
                string wizardDll;

                using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GalsaZa\WebDAV Server Engine .NET"))
                {
                    // The wizard folder depends on the Visual Studio registry root. A root name
                    // containing 14.0, for example, gives InstallPath followed by
                    // v7.1.4792\VSWizard14, while a root that matches none of the versions reads a
                    // value named 7.1.4792 directly. InstallPath is joined without a separator, so
                    // it must end with a backslash for the path to be well formed.
                    if(base.ApplicationRegistryRoot.Name.IndexOf("15.0")!=-1)
                        wizardPath = (string)reg.GetValue("InstallPath") + "v7.1.4792\\VSWizard15";
                    else if (base.ApplicationRegistryRoot.Name.IndexOf("14.0") != -1)
                        wizardPath = (string)reg.GetValue("InstallPath") + "v7.1.4792\\VSWizard14";
                    else if (base.ApplicationRegistryRoot.Name.IndexOf("12.0") != -1)
                        wizardPath = (string)reg.GetValue("InstallPath") + "v7.1.4792\\VSWizard12";
                    else if (base.ApplicationRegistryRoot.Name.IndexOf("11.0") != -1)
                        wizardPath = (string)reg.GetValue("InstallPath") + "v7.1.4792\\VSWizard11";
                    else
                        wizardPath = (string)reg.GetValue("7.1.4792");
                }

                // wizardPath can be null only from the last branch, because string concatenation
                // treats a missing InstallPath as empty.
                if (wizardPath == null)
                {
                    MessageBox.Show(
                        "Registry record cannot be found: HKLM\\SOFTWARE\\GalsaZa\\WebDAV Server Engine .NET key: 7.1.4792" +
                        Environment.NewLine + "Please reinstall.",
                        "GalsaZa WebDAV Wizard");

                    return;
                }

                // Example: a wizardPath ending in VSWizard14 gives
                // VSWizard14\bin\GalsaZa.WebDAV.Server.Wizard.dll under the same folder.
                wizardDll = Path.Combine(wizardPath, @"bin\GalsaZa.WebDAV.Server.Wizard.dll");

                if(!File.Exists(wizardDll))
                {
                    MessageBox.Show(
                        "Probably GalsaZa WebDAV Server Engine v7.1.4792 was uninstalled. Please, uninstall this package from your Visual Studio TOOLS -> Extensions and Updates menu.",
                        "GalsaZa WebDAV Server Engine v7.1.4792");

                    return;
                }

                // Each loaded type whose full name starts with GalsaZa.WebDAV.Server.Wizard and
                // ends with Connect gets its own instance and its own RunVsix call, which receives
                // the clicked command's ID.
                var assembly = System.Reflection.Assembly.LoadFrom(wizardDll);
                var types = assembly.GetTypes();
                foreach (var t in types)
                {
                    if (t.FullName.StartsWith("GalsaZa.WebDAV.Server.Wizard") && t.FullName.EndsWith("Connect"))
                        RunMethod(t, "RunVsix", ((sender as OleMenuCommand).CommandID.ID));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from loading or running the wizard are shown as text and are not
                // rethrown.
                MessageBox.Show(ex.ToString());
            }

        }

        /// <summary>
        /// Looks up the public method by name, creates the type through its parameterless
        /// constructor and invokes the method with the automation object and a command name. ID
        /// 0x100 maps to AddGalsaZaWebDAVServerImpl, and any other ID maps to
        /// AddGalsaZaCalDAVCardDAVServerImpl.
        /// </summary>
        private void RunMethod(Type t, string methodName, int commandId)
        {
            MethodInfo theMethod = t.GetMethod(methodName);
            object o = Activator.CreateInstance(t);


            theMethod.Invoke(o, new object[] { GetGlobalService(typeof(DTE)) as DTE2, commandId == (int)PkgCmdIDList.AddGalsaZaWebDAVServerImpl ? "AddGalsaZaWebDAVServerImpl" : "AddGalsaZaCalDAVCardDAVServerImpl" }); 
        }

        /// <summary>
        /// Runs before the menu item is shown and enables the command only when the active
        /// project's status is WebDavCanBeAdded.
        /// </summary>
        private void queryStatusMenuCommand_BeforeQueryStatus(object sender, EventArgs e)
        {
            OleMenuCommand command = sender as OleMenuCommand;

            if (command != null)
            {
                command.Enabled = (WebDavCanBeAdded() == ProjectStatus.WebDavCanBeAdded);
            }
        }

        /// <summary>
        /// With no project found, the result is WrongProjectType, which disables the command and
        /// produces the web-only message on click.
        /// </summary>
        private ProjectStatus WebDavCanBeAdded()
        {
            DTE2 dte = (DTE2)GetService(typeof(DTE));
            Project project = getActiveProject(dte);

            if (project != null)
                return GetProjectStatus(project, dte);

            return ProjectStatus.WrongProjectType;
        }

        /// <summary>
        /// Tries three sources in turn: the projects selected in Solution Explorer, then the
        /// startup projects, then the first project of the solution (Item is 1-based). Only the
        /// first array element is used, and an element that is not a Project yields null.
        /// </summary>
        private Project getActiveProject(DTE2 dte)
        {
            Array activeSolutionProjects = dte.ActiveSolutionProjects as Array;

            if (activeSolutionProjects == null || activeSolutionProjects.Length == 0)
            {
                activeSolutionProjects = dte.Solution.SolutionBuild.StartupProjects as Array;
                if (activeSolutionProjects == null || activeSolutionProjects.Length == 0)
                {
                    Projects projects = dte.Solution.Projects;
                    if (projects == null || projects.Count == 0)
                        return null;
                    return projects.Item(1);
                }
            }
            return activeSolutionProjects.GetValue(0) as Project;
        }

        /// <summary>
        /// Classifies in two steps. First, the aggregated type GUIDs must include the WebSite or
        /// the WebApplication value. Then the Kind string decides which presence check runs: web
        /// sites are checked for language and for the server DLL on disk, and web applications for
        /// an existing reference.
        /// </summary>
        public static ProjectStatus GetProjectStatus(Project project, DTE2 dte)
        {
            List<Guid> projectTypes = GetProjectTypeGuids(project);
            if (!projectTypes.Contains(EnvDTEProjectType.WebSite) && !projectTypes.Contains(EnvDTEProjectType.WebApplication))
            {
                return ProjectStatus.WrongProjectType;
            }

            // This Kind string is the same GUID as EnvDTEProjectType.WebSite. It is compared as
            // text, so letter case must match.
            if (project.Kind == "{E24C65DC-7377-472b-9ABA-BC803B73C61A}") //Web site project
            {
                // Without a code model the language check is skipped.
                if (project.CodeModel != null)
                {
                    if (project.CodeModel.Language != "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}")
                    {
                        return ProjectStatus.WrongLanguage;
                    }
                }

                // Path.GetDirectoryName drops only the last segment. A FullName of C:\Sites\Site1\
                // yields C:\Sites\Site1, so the DLL is looked for in C:\Sites\Site1\bin.
                if (Directory.Exists(project.FullName)) //Individual applications
                {
                    string fullPath = Path.Combine(Path.GetDirectoryName(project.FullName), "bin");
                    string dllPath = Path.Combine(fullPath, "GalsaZa.WebDAV.Server.dll");

                    if (File.Exists(dllPath))
                    {
                        return ProjectStatus.WebDavAlreadyAdded;
                    }
                }
                else
                {    
                    // Otherwise the solution file is read as text. For a line such as
                    // SlnRelativePath = "Site1\", the text between the first two quotes, Site1\,
                    // is joined to the solution folder, and that folder is searched recursively
                    // for the DLL.
                    string[] lines = File.ReadAllLines(dte.Solution.FullName);
                    foreach (string line in lines)
                    {
                        if (line.Contains("SlnRelativePath"))
                        {
                            string relativePath = line.Split('"')[1];
                            string webSitePath = Path.Combine(Path.GetDirectoryName(dte.Solution.FullName), relativePath);

                            if (Directory.EnumerateFiles(webSitePath, "GalsaZa.WebDAV.Server.dll", SearchOption.AllDirectories).Any())
                                return ProjectStatus.WebDavAlreadyAdded;
                        }
                    }
                }
                // No DLL in any listed folder, or no SlnRelativePath line at all, leaves the site
                // addable.
                return ProjectStatus.WebDavCanBeAdded;
            }
            else
            {
                if (project.Kind == "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}" || //C# web application
                    project.Kind == "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}")   //vb web application
                {
                    // The flag starts true and is cleared by a System.Web or System.Web.Mvc
                    // reference. Only a project with such a reference, and with none named
                    // GalsaZa.WebDAV.Server, is addable.
                    bool isMVCApp = true;
                    VSLangProj.VSProject webAppVsProject = (VSLangProj.VSProject)project.Object;
                    foreach (VSLangProj.Reference reference in webAppVsProject.References)
                    {
                        if (reference.Name == "GalsaZa.WebDAV.Server")
                        {
                            return ProjectStatus.WebDavAlreadyAdded;
                        }
                        if (reference.Name == "System.Web" || reference.Name == "System.Web.Mvc")
                        {
                            isMVCApp = false;
                        }
                    }
                    if (!isMVCApp)
                        return ProjectStatus.WebDavCanBeAdded;
                }
                // Any other Kind, or a web application with neither System.Web reference, counts
                // as the wrong project type.
                return ProjectStatus.WrongProjectType;
            }
        }

        /// <summary>
        /// Returns null for a null project, and an empty list when the hierarchy is not found or is
        /// not aggregatable, because result then stays empty.
        /// </summary>
        public static List<Guid> GetProjectTypeGuids(Project proj)
        {
            if (proj == null)
            {
                return null;
            }

            string result = "";

            // Get the solution and IVsHierarchy object for the passed project.
            object service = null;
            IVsSolution solution = null;
            IVsHierarchy hierarchy = null;
            IVsAggregatableProject aggregtable = null;
            int hr = 0;

            service = GetService(proj.DTE, typeof(IVsSolution));
            solution = (IVsSolution)service;

            // The hierarchy is located by UniqueName through IVsSolution, which is obtained from
            // the project's DTE acting as a COM service provider.
            hr = solution.GetProjectOfUniqueName(proj.UniqueName, out hierarchy);

            // Get the list of GUIDs from the project aggregation xml. See this link for more: http://msdn.microsoft.com/en-us/library/microsoft.visualstudio.shell.interop.iaggregatableproject.getaggregateprojecttypeguids.aspx
            if ((hr == 0) && (hierarchy is IVsAggregatableProject))
            {
                aggregtable = (IVsAggregatableProject)hierarchy;
                hr = aggregtable.GetAggregateProjectTypeGuids(out result);
            }

            // Convert the list of GUIDs into an array of GUIDs.
            string[] guidStrings = result.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            List<Guid> guids = new List<Guid>(guidStrings.Length);
            foreach (string guid in guidStrings)
                guids.Add(new Guid(guid));

            // Return the array to the caller.
            return guids;
        }

        /// <summary>
        /// Passes the type's GUID, which the overload below uses as both the service ID and the
        /// interface ID.
        /// </summary>
        private static object GetService(object serviceProvider, Type type)
        {
            return GetService(serviceProvider, type.GUID);
        }

        /// <summary>
        /// A failing HRESULT is thrown as an exception. A success code other than S_OK does not
        /// throw from ThrowExceptionForHR, so result stays null in that case. On S_OK the returned
        /// pointer is wrapped in a runtime callable wrapper, and the reference added by
        /// QueryService is released, leaving the wrapper with its own reference.
        /// </summary>
        private static object GetService(object serviceProviderObject, Guid guid)
        {
            object result = null;
            Guid SID_prov = guid;
            Guid IID_prov = SID_prov;

            Microsoft.VisualStudio.OLE.Interop.IServiceProvider sp = (Microsoft.VisualStudio.OLE.Interop.IServiceProvider)serviceProviderObject;

            IntPtr servicePtr;
            int hr = sp.QueryService(ref SID_prov, ref IID_prov, out servicePtr);
            if (hr != VSConstants.S_OK)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
            else if (!servicePtr.Equals(IntPtr.Zero))
            {
                result = Marshal.GetObjectForIUnknown(servicePtr);
                Marshal.Release(servicePtr);
            }
            return result;
        }

        /// <summary>
        /// Gets the full path of a project: the project file for .csproj projects, otherwise its folder with a trailing backslash.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>The full path of the project</returns>
        public static string GetFullPath(Project project)
        {
            // For a project that is not a .csproj, a FullPath of C:\Sites\Site1\\ is trimmed and
            // given one backslash, giving C:\Sites\Site1\. The .csproj test ignores letter case.
            string path = project.Properties.Item("FullPath").Value.ToString();
            if (project.FullName.EndsWith(".csproj", StringComparison.InvariantCultureIgnoreCase))
            {
                path = System.IO.Path.Combine(path, Path.GetFileName(project.FullName));
            }
            else
            {
                path = path.TrimEnd(new char[] { '\\' }) + "\\";
            }
            return path;
        }
    }
};
