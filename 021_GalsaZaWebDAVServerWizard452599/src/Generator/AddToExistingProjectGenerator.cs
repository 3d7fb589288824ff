/*
 * Adds a WebDAV server implementation to a web site or web application project that is already
 * open in Visual Studio. The constructor inspects the project and fills the shared Params object:
 * its kind, Web.config authentication mode, OWIN references, identity source files, routing,
 * target framework and output folders. Generate first copies every file it may change into a
 * temporary folder, asks once whether read-only files may be made writable, and then runs the
 * template processor. It then adds assembly references and generated files, sets debug start
 * options, and patches the OWIN startup and identity sources. When the template processor signals
 * that rollback has finished, RollBackFinished restores the copies and deletes the generated
 * folders. The temporary folder is removed when Generate ends, whether it succeeds or fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using VsWebSite;
using VSLangProj;
using GalsaZa.WebDAV.Server.Wizard4_5_2599.Forms;
using GalsaZa.WebDav.Server.SampleGenerator4_5_2599;
using StorageType = GalsaZa.WebDav.Server.SampleGenerator4_5_2599.StorageType;
using EnvDTE;

namespace GalsaZa.WebDAV.Server.Wizard4_5_2599.Generator
{
    /// <summary>
    /// Generates files to existing project.
    /// </summary>
    public class AddToExistingProjectGenerator : GeneratorBase
    {
        /// <summary>
        /// File and folder names that are joined to the project directory to find the startup,
        /// identity and model sources. Only the OWIN branch of Generate patches these files.
        /// </summary>
        private const string StartupAuthCs = "StartUp.Auth.cs";
        private const string IdentityConfigCs = "IdentityConfig.cs";
        private const string IdentityModelsCs = "IdentityModels.cs";
        /// <summary>
        /// Also serves as the namespace suffix in the using directives written into the startup and
        /// identity config files. For example, Params.ProjectName "MyApp.WebDAVServerImpl" yields
        /// "using MyApp.WebDAVServerImpl.DigestAuthentication;".
        /// </summary>
        private const string DigestAuthenticationString = "DigestAuthentication";
        private const string AppStartFolderName = "App_Start";
        private const string AppCodeFolderName = "App_Code";
        private const string ModelsFolderName = "Models";

        /// <summary>
        /// Created by the constructor and deleted in the finally block of Generate. Backup copies
        /// are stored here flat, under their bare file names.
        /// </summary>
        private readonly string backupTempFolder;

        private readonly Project project;

        /// <summary>
        /// The progress view. It is null until Generate assigns it, and every message and the
        /// read-only prompt go through it, so nothing may log or prompt before that assignment.
        /// </summary>
        private StepFinal v;

        private void logMessage(string message)
        {
            StepForward(message);
        }

        /// <summary>
        /// Checks whether the WebDAV server library is already referenced by the project.
        /// </summary>
        /// <param name="project">Project to check.</param>
        public static bool IsWebDavAlreadyAdded(Project project)
        {
            // This kind is the one the constructor treats as a web site. For it, the check is
            // whether the library's DLL file name is present in the site's bin folder.
            if (project.Kind == "{E24C65DC-7377-472b-9ABA-BC803B73C61A}")
            {
                string binFolder = Path.Combine(project.GetFullPath(), "bin");
                if (File.Exists(Path.Combine(binFolder, Path.GetFileName(Config.PathToGalsaZaWebDavDll))))
                {
                    return true;
                }
            }

            // For this kind the project object is a VSProject, so the reference list is searched
            // instead. A reference matches when its name equals the DLL file name without ".dll".
            if (project.Kind == "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}")
            {
                VSProject proj = (VSProject)project.Object;
                foreach (Reference reference in proj.References)
                {
                    if (reference.Name == Path.GetFileNameWithoutExtension(Config.PathToGalsaZaWebDavDll))
                    {
                        return true;
                    }
                }
            }

            // Any other project kind, and a project where neither check matches, counts as not
            // added.
            return false;
        }

        /// <summary>
        /// Value is set once the user answers whether read-only files may be overwritten.
        /// </summary>
        private bool? overwriteReadonlyFiles = null;
        
        /// <summary>
        /// Readonly files in its original state.
        /// </summary>
        private readonly List<string> wasReadOnly = new List<string>(5);
        
        /// <summary>
        /// Copies of files for rolling back, when need
        /// </summary>
        private readonly Dictionary<string, string> backupFiles = new Dictionary<string, string>();

        /// <summary>
        /// Sets every Params value that Generate and the template processor need. The order of some
        /// steps matters, as noted below.
        /// </summary>
        public AddToExistingProjectGenerator(EnvDTE.Project project,string license)
        {
            this.project = project;
            Params.IsWebSite = project.Kind == "{E24C65DC-7377-472b-9ABA-BC803B73C61A}";
            // The auth mode is null when web.config is missing or has no readable authentication
            // mode.
            Params.WebConfigAuthMode = ReadAuthModeFromWebConfig(Path.GetDirectoryName(project.GetFullPath()));
            Params.IsOwinAuthMode = DetectOwin(project); 
            // This must be set before DetectFormsCookiesCode runs, because that method reads the
            // flag instead of checking the file again.
            Params.IsStartupAuthCsFound = File.Exists(StartupAuthFilePath);
            Params.IsIdentityConfigCsFound = File.Exists(IdentityConfigFilePath);
            Params.IsIdentityModelsCsFound = File.Exists(Path.Combine(Path.Combine(Path.GetDirectoryName(project.GetFullPath()), ModelsFolderName), IdentityModelsCs));
            Params.IsFormsCookiesCodeExisting = DetectFormsCookiesCode(StartupAuthFilePath);
            Params.DontGenerateProjectFiles = true;
            // Trimming a trailing backslash lets a folder path give its last segment.
            // "C:\Sites\MySite\" gives "MySite", and "C:\Proj\MyApp.csproj" gives "MyApp".
            Params.InitialProjectName = Path.GetFileNameWithoutExtension(project.GetFullPath().TrimEnd('\\'));
            // For example, "MyApp" becomes "MyApp.WebDAVServerImpl". This name is the prefix of
            // every using directive the patching methods insert.
            Params.ProjectName = Path.GetFileNameWithoutExtension(project.GetFullPath().TrimEnd('\\')) + ".WebDAVServerImpl";
            Params.License = license; 
            Params.PathToGalsaZaWebDavDll = Config.PathToGalsaZaWebDavDll;
            Params.PathToGalsaZaCollabDll = Config.PathToGalsaZaCollabDll;
            Params.ProjectRootFolder = Path.GetDirectoryName(project.GetFullPath());
            // These are fixed defaults for this generator, not values read from the project.
            Params.AuthStorage = AuthenticationStorage.Database;
            Params.Hosting = HostingEnvironment.Iis;
            Params.SampleModelPath = Config.SampleModelPath;
            Params.GenerateStorage = true;
            Params.DualModeAuthentication = true;
            Params.ConfigureMembershipProviderIfNeeded = false;
            Params.VisualStudioVersion = project.DTE.Version;
            // Visual Studio 2010 gets a SQL Express user-instance string, and every other version
            // gets LocalDB. Both attach the .mdf under |DataDirectory|\WebDav\DB.
            if(Params.IsVisualStudio2010)
                Params.SqlConnectionString =
                    "data source=.\\SQLEXPRESS;Integrated Security=SSPI;AttachDBFilename=|DataDirectory|\\WebDav\\DB\\webdav.mdf;User Instance=true";
            else
                Params.SqlConnectionString =
                    "Server=(localdb)\\v11.0;Integrated Security=SSPI;AttachDbFileName=|DataDirectory|\\WebDav\\DB\\WebDav.mdf";
            Params.TargetFramework = GetTargetFramework(project);
            
            // Routing detection runs only when Web.config exists, so AddRoutingConfig keeps its
            // prior value when the file is missing.
            string webConfigPath = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), "Web.config");
            if (File.Exists(webConfigPath))
            {
                bool mvcProject;
                var routingIsAdded = DetectRouting(webConfigPath, project, out mvcProject);
                // An MVC reference alone is enough to request routing configuration, even when no
                // routing text or reference was found.
                Params.AddRoutingConfig = routingIsAdded || mvcProject;
            }

            if (project.Kind == "{E24C65DC-7377-472b-9ABA-BC803B73C61A}")
            {
                // For a web site, the full path is used as the base folder itself, and generated
                // code goes under App_Code.
                Params.OutputDir = Path.Combine(project.GetFullPath(), "App_Code\\WebDAVServerImpl");
                Params.LogPath = Path.Combine(project.GetFullPath(), "App_Data\\WebDav\\Logs");
            }

            if (project.Kind == "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}")
            {
                // For the other kind, the base is the directory that contains the project file.
                Params.OutputDir = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), "WebDAVServerImpl");
                Params.LogPath = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), "App_Data\\WebDav\\Logs");
            }

            // The folder is created here, even if Generate is never called.
            backupTempFolder = GetTemporaryDirectory();
            Params.DASL = true;
        }

        /// <summary>
        /// Returns name of the temporary folder.
        /// Folder is created automatically.
        /// </summary>
        private string GetTemporaryDirectory()
        {
            // GetRandomFileName gives a random name, so each instance gets its own fresh folder
            // under the user's temp path.
            string tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempDirectory);
            return tempDirectory;
        }

        public string IdentityConfigFilePath
        {
            // Web sites resolve to App_Code\IdentityModels.cs, and web applications to
            // App_Start\IdentityConfig.cs.
            get { return Params.IsWebSite ? WebSiteIdentityConfigFilePath : WebAppIdentityConfigFilePath; }
        }

        /// <summary>
        /// Checks whether startupauth contains formsCookies authentication
        /// </summary>
        /// <param name="startAuthCsPath">Path to StartupAuth.cs file</param>
        private bool DetectFormsCookiesCode(string startAuthCsPath)
        {
            // The search is case-insensitive and looks only for the start of the cookie
            // authentication call. A commented-out call also counts.
            if (Params.IsStartupAuthCsFound)
            {
                string str = File.ReadAllText(startAuthCsPath);
                return (str.IndexOf("app.UseCookieAuthentication(", StringComparison.InvariantCultureIgnoreCase) != -1);
            }

            return false;
        }

        /// <summary>
        /// OWIN is detected only by an exact reference name of "Owin" or "Microsoft.Owin". A
        /// project object that is neither a VSProject nor a web site counts as non-OWIN.
        /// </summary>
        private bool DetectOwin(Project project)
        {
            VSProject proj = project.Object as VSProject;
            if (proj == null)
            {
                //Website
                VsWebSite.VSWebSite web3Site = project.Object as VsWebSite.VSWebSite;
                if (web3Site == null)
                    return false;
                return
                    web3Site.References.Cast<AssemblyReference>().Any(r => r.Name == "Owin" || r.Name == "Microsoft.Owin");
            }
            return proj.References.Cast<Reference>().Any(r => r.Name == "Owin" || r.Name == "Microsoft.Owin");
        }

        /// <summary>
        /// Passing a null path skips the Web.config text search, so only project references are
        /// checked. Web sites have no VSProject object, so for them only the text search applies.
        /// </summary>
        private static bool DetectRouting(string webConfigPath, Project project, out bool mvcProject)
        {
            mvcProject = false;
            bool routingFound = false;
            if (webConfigPath!=null)
                routingFound = File.ReadAllText(webConfigPath).IndexOf("System.Web.Routing", StringComparison.Ordinal) > 0;
            VSProject proj = project.Object as VSProject;
            if (proj != null)
            {
                foreach (Reference reference in proj.References)
                {
                    // Either the text match or a reference sets routingFound, and mvcProject comes
                    // only from a System.Web.Mvc reference.
                    if (reference.Name == "System.Web.Routing") routingFound = true;
                    if (reference.Name == "System.Web.Mvc") mvcProject = true;  
                }
            }

            return routingFound;
        }

        private static string GetTargetFramework(Project project)
        {
            // For example, ".NETFramework,Version=v4.5" has "Version=v" at index 14. Adding its
            // length of 9 gives 23, so the substring is "4.5".
            string generatedVersion = project.Properties.Item("TargetFrameworkMoniker").Value.ToString();

            return generatedVersion.Substring(generatedVersion.IndexOf("Version=v", StringComparison.Ordinal) +
                                              "Version=v".Length);
        }

        /// <summary>
        /// Marks project with error (remove one newStep) and adds error message (copy message with "-" at the beginning).
        /// </summary>
        /// <param name="message">an error message.</param>
        private void RollBackStep(string message)
        {
            // Like StepForward, this posts to the view's thread and returns at once. It does not
            // wait for the view to update.
            v.BeginInvoke(new Action<string>(v.Forward), new object[] { "-" + message });
        }

        private void StepForward(string message)
        {
            // BeginInvoke runs the view's Forward on the thread that owns the view, so the
            // template processor's events can be handled from any thread.
            v.BeginInvoke(new Action<string>(v.Forward), new object[] { message });
           
        }

        /// <summary>
        /// Removes attribute from Enum
        /// </summary>
        /// <param name="attributes"></param>
        /// <param name="attributesToRemove"></param>
        /// <returns></returns>
        private static FileAttributes RemoveAttribute(FileAttributes attributes, FileAttributes attributesToRemove)
        {
            // This clears only the given bits. For example, ReadOnly|Archive minus ReadOnly leaves
            // Archive.
            return attributes & ~attributesToRemove;
        }

        /// <summary>
        /// The steps run in this order: back up, prompt for read-only files, generate, add
        /// references and files, set start options, patch the OWIN sources, and save. A false
        /// return means the user refused to make a required file writable, and the files were
        /// unchanged at that point.
        /// </summary>
        public override bool Generate(object view)
        {
            //Save info about changing files for correct rolling back of code adding
            CreateBackupOfChangingFiles();

            // Backups are taken before anything else so that every later change can be undone by
            // copying them back.
            TemplateProcessor tp = new TemplateProcessor();

            // The view must be set before any read-only prompt, because the dialog's owner form is
            // found from this control.
            v = view as StepFinal;

            tp.OnMessage += StepForward;
            tp.OnRollback += RollBackStep;
            // When the processor finishes rolling back, RollBackFinished restores the backed-up
            // files and deletes the generated folders.
            tp.OnRollbackFinished += RollBackFinished;

            try
            {
                //form list of files which are readonly
                FormReadOnlyList(new[] { GetFilePathByName("Web.config"), project.GetFullPath() }, wasReadOnly);

                //Files which can be modified need to be writable before generation (user may be prompted to overwrite)
                if (!MakeWriatableFilesForOwinAuthentication())
                {
                    LogCantProceedMessageBecaussFileReadonly();
                    return false;
                }

                // Web.config is required, so a refusal here stops generation.
                if (!MakeFileWritable(GetFilePathByName("Web.config"), wasReadOnly))
                {
                    LogCantProceedMessageBecaussFileReadonly();
                    return false;
                }

                // The result is not checked, so generation continues whether or not the project
                // file became writable.
                MakeFileWritable(project.GetFullPath(), wasReadOnly);

                // From here on, any exception reaches the catch block, which asks the processor to
                // roll back and then rethrows.
                tp.ProcessTemplate(Params);
                if (project.Object is VsWebSite.VSWebSite)
                {
                    VSWebSite web3Site = project.Object as VsWebSite.VSWebSite;
                    logMessage("Adding references to GalsaZa.WebDav.Server.dll");
                    web3Site.References.AddFromFile(Params.PathToGalsaZaWebDavDll);
                    // The directory services assemblies are added only for ACL together with
                    // Active Directory storage.
                    if (Params.ACL && Params.Storage == StorageType.ActiveDirectory)
                    {
                        logMessage("Adding references to System.DirectoryServices.*");
                        web3Site.References.AddFromGAC(
                            "System.DirectoryServices, Version=4.0.0.0, Culture=neutral, PublicKeyToken=B03F5F7F11D50A3A");
                        web3Site.References.AddFromGAC(
                            "System.DirectoryServices.AccountManagement, Version=4.0.0.0, Culture=neutral, PublicKeyToken=B77A5C561934E089");
                    }
                    // The collaboration library is added when either CardDAV or CalDAV is enabled.
                    if (Params.CardDav || Params.CalDav)
                    {
                        logMessage("Adding references to GalsaZa.Collab.dll");
                        web3Site.References.AddFromFile(Params.PathToGalsaZaCollabDll);
                    }
                    web3Site.Refresh();
                }
                // For the other kind, references are added to the project file, so rollback undoes
                // them by restoring that file from its backup.
                if (project.Kind == "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}")
                {
                    logMessage("Adding references to GalsaZa.WebDAV.Server.dll");
                    VSLangProj.VSProject webApp = (VSLangProj.VSProject)project.Object;
                    webApp.References.Add(Params.PathToGalsaZaWebDavDll);
                    if (Params.ACL && Params.Storage == StorageType.ActiveDirectory)
                    {
                        logMessage("Adding references to System.DirectoryServices.*");
                        webApp.References.Add(
                            "System.DirectoryServices, Version=4.0.0.0, Culture=neutral, PublicKeyToken=B03F5F7F11D50A3A");
                        webApp.References.Add(
                            "System.DirectoryServices.AccountManagement, Version=4.0.0.0, Culture=neutral, PublicKeyToken=B77A5C561934E089");
                    }
                    if (Params.CardDav || Params.CalDav)
                    {
                        logMessage("Adding references to GalsaZa.Collab.dll");
                        webApp.References.Add(Params.PathToGalsaZaCollabDll);
                    }

                    bool mvcProject;
                    // This re-checks only references. A null path skips Web.config, so an MVC
                    // project that still lacks System.Web.Routing gets it added.
                    var routingIsAdded = DetectRouting(null, project, out mvcProject);
                    if (!routingIsAdded && mvcProject)
                        webApp.References.Add("System.Web.Routing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=B03F5F7F11D50A3A");
                    // Digest authentication also needs a reference to Microsoft.VisualBasic.
                    if (Params.AuthenticationType.HasFlag(AuthenticationType.DigestAuthentication))
                        webApp.References.Add("Microsoft.VisualBasic");
                    // The whole output folder is added first. The loop below adds the remaining
                    // generated files one by one.
                    project.ProjectItems.AddFromDirectory(Params.OutputDir);
                    // Take OutputDir "C:\P\WebDAVServerImpl" as an example.
                    // "C:\P\WebDAVServerImpl\a.cs" is skipped because the folder was already
                    // added. "C:\P\App_Data\x" is added. A file outside "C:\P", or any .csproj, is
                    // skipped.
                    foreach (string newFile in tp.FilesGenerated.Values)
                    {
                        if (Params.IsVisualStudio2014 && newFile.StartsWith(Params.OutputDir))
                        {
                            //In VS2014 references to subfolders are added to the csproj project.AddFromDirectory(Params.OutputDir) 
                            //doesn't add all files and subfolders, so we need to add them individually here.
                            project.ProjectItems.AddFromFile(newFile); 
                        }
                        else
                        {
                            string ext = Path.GetExtension(newFile).ToLower();
                            if (ext != ".csproj"
                                && !newFile.StartsWith(Params.OutputDir, StringComparison.InvariantCultureIgnoreCase)
                                && newFile.IndexOf(Params.ProjectRootFolder, StringComparison.InvariantCultureIgnoreCase) != -1)
                            {
                                project.ProjectItems.AddFromFile(newFile);
                            }
                        }
                    }
                }
                // Web sites take the Visual Basic assembly from the GAC instead of a project
                // reference.
                if (Params.IsWebSite)
                {
                    var webSite = (VSWebSite)project.Object;
                    if (Params.AuthenticationType.HasFlag(AuthenticationType.DigestAuthentication))
                    {
                        webSite.References.AddFromGAC("Microsoft.VisualBasic");
                    }
                }

                var projectTypes = project.GetProjectTypeGuids();

                // The start page is the DAV URL prefix without its leading slash, so "/DAV/"
                // becomes "DAV/". Opening the WebDAV folder takes precedence over a start program.
                if (Params.OpenWebDAVFolder)
                {
                    if (projectTypes.Contains(EnvDTEProjectType.WebSite))
                    {
                        logMessage("Setting Web Site Start Action");
                        project.Properties.Item("StartAction").Value = 1; 
                        project.Properties.Item("StartPage").Value = Params.DavUrlPrefix.TrimStart('/');
                    }
                    else if (projectTypes.Contains(EnvDTEProjectType.WebApplication))
                    {
                        logMessage("Setting Web Application Start Action");
                        project.Properties.Item("WebApplication.DebugStartAction").Value = 1;
                        project.Properties.Item("WebApplication.StartPageUrl").Value = Params.DavUrlPrefix.TrimStart('/');
                    }
                }
                else if (!string.IsNullOrEmpty(Params.StartProgram))
                {
                    if (projectTypes.Contains(EnvDTEProjectType.WebSite))
                    {
                        logMessage("Setting Web Site Start Action");
                        project.Properties.Item("StartAction").Value = 2; //external program
                        project.Properties.Item("StartProgram").Value = Params.StartProgram;
                        project.Properties.Item("StartArguments").Value = Params.StartArguments;
                        if (Params.FixedDevelopmentServerPort > 0)
                        {
                            logMessage("Setting fixed development server port");
                            project.Properties.Item("EnableVsWebServerDynamicPort").Value = false;
                            project.Properties.Item("VsWebServerPort").Value = Params.FixedDevelopmentServerPort;
                        }
                    }
                    else if (projectTypes.Contains(EnvDTEProjectType.WebApplication))
                    {
                        logMessage("Setting Web Application Start Action");
                        project.Properties.Item("WebApplication.DebugStartAction").Value =
                            2; //external program
                        project.Properties.Item("WebApplication.StartExternalProgram").Value = Params.StartProgram;
                        project.Properties.Item("WebApplication.StartCmdLineArguments").Value = Params.StartArguments;
                        if (Params.FixedDevelopmentServerPort > 0)
                        {
                            logMessage("Setting fixed development server port");
                            project.Properties.Item("WebApplication.AutoAssignPort").Value = false;
                            project.Properties.Item("WebApplication.DevelopmentServerPort").Value =
                                Params.FixedDevelopmentServerPort;
                        }
                    }

                }

                // Source files are patched only for OWIN projects that do not keep their existing
                // mechanism, and only if the startup auth file exists.
                if (Params.IsOwinAuthMode)
                {
                    if (!Params.AuthenticationType.HasFlag(AuthenticationType.UseExistingAuthMechanism))
                    {
                        //Firstly let's add code to files. It will be easy to rollback if something was wrong
                        if (File.Exists(StartupAuthFilePath))
                        {
                            // Basic authentication takes precedence: Digest is patched only when
                            // Basic is not selected. The Microsoft Office forms-based block is
                            // added independently of both.
                            if (Params.AuthenticationType.HasFlag(AuthenticationType.BasicAuthentication))
                            {
                                if (Params.IsWebSite)
                                {
                                    // In web sites the manager class is named UserManager, so the
                                    // pattern's type argument is renamed before insertion.
                                    var basicAuthCodePattern = RS.BasicAuthCodePattern.Replace("ApplicationUserManager>", "UserManager>");
                                    AddAuthCodeToStartupAuthFile(StartupAuthFilePath, "BasicAuthentication", basicAuthCodePattern);
                                }
                                else
                                {
                                    AddAuthCodeToStartupAuthFile(StartupAuthFilePath, "BasicAuthentication", RS.BasicAuthCodePattern);
                                }
                            }
                            else if (Params.AuthenticationType.HasFlag(AuthenticationType.DigestAuthentication))
                            {
                                if (Params.IsWebSite)
                                {
                                    //For WebSite projects classed UserManage and ApplicationUser are defind in the App_Code folder. Referencing them in VB.
                                    var didgestAuthCodePattern = RS.DidgestAuthCodePattern.Replace("ApplicationUser, ApplicationUserManager,", "ApplicationUser, UserManager,");
                                    AddAuthCodeToStartupAuthFile(StartupAuthFilePath, DigestAuthenticationString, didgestAuthCodePattern);
                                }
                                else
                                {
                                    AddAuthCodeToStartupAuthFile(StartupAuthFilePath, DigestAuthenticationString, RS.DidgestAuthCodePattern);
                                    // IdentityModels.cs is patched only for web applications.
                                    // IdentityConfig is patched below for both project kinds.
                                    MergeIdentityModelsFile();
                                }
                                MergeIdentityConfigFile();
                            }
                            if (Params.AuthenticationType.HasFlag(AuthenticationType.MicrosoftFormsBasedAuthentication))
                            {
                                AddAuthCodeToStartupAuthFile(StartupAuthFilePath, "MSOFBAuthentication", RS.MsofbaCodePattern);
                            }
                        }
                        else
                        {
                            logMessage("StartupAuth wasn't found.");
                        }
                        // It is important to save project actions after file modification
                    }
                }

                // Web sites have no project file to save.
                if (!projectTypes.Contains(EnvDTEProjectType.WebSite))
                    project.SaveAs(project.GetFullPath());

                // The Solution Explorer tree is collapsed only when Active Directory storage was
                // chosen.
                if (Params.Storage == StorageType.ActiveDirectory)
                {
                    logMessage("Collapsing project tree");
                    CollapseAllOpenedHierarhyItems(project);
                }
            }
            catch
            {
                // The catch block runs before the finally block, so the backups still exist while
                // the rollback runs. The exception is then rethrown to the caller.
                tp.RollBack();
                throw;                
            }
            finally
            {
                // The temporary folder is deleted on success, on a false return and on an
                // exception alike.
                DeleteTempFolder();
            }

            return true;
        }

        /// <summary>
        /// A failure to delete is only logged, so cleanup never hides the result of Generate.
        /// </summary>
        private void DeleteTempFolder()
        {
            try
            {
                if (Directory.Exists(backupTempFolder))
                {
                    Directory.Delete(backupTempFolder, true);
                }
            }
            catch (Exception)
            {
                logMessage("Can't delete temp folder.");
            }
        }
        
        /// <summary>
        /// This reverses Generate. It copies the backups back over the originals, then deletes the
        /// output and repository folders, then cleans up web site references.
        /// </summary>
        private void RollBackFinished()
        {
            logMessage("roll back files");

            RollbackFiles();

            DeleteFolders();

            if (project.Object is VsWebSite.VSWebSite)
            {
                var web3Site = project.Object as VsWebSite.VSWebSite;
                foreach (AssemblyReference assemblyReference in web3Site.References)
                {
                    // Only the WebDAV server assembly reference is removed. References to the
                    // directory services, collaboration and Visual Basic assemblies stay.
                    if (!assemblyReference.Name.Equals("GalsaZa.WebDAV.Server", StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue;
                    }

                    // The reference is removed only when its file still exists on disk.
                    if (File.Exists(assemblyReference.FullPath))
                    {
                        assemblyReference.Remove();
                    }
                }

                // Clearing the start page reverts the start setting that Generate may have set for
                // web sites.
                project.Properties.Item("StartPage").Value = string.Empty;
                web3Site.Refresh();
            }
        }

        /// <summary>
        /// Both folders are deleted recursively, including any files that were in them before
        /// generation.
        /// </summary>
        private void DeleteFolders()
        {
            if (Directory.Exists(Params.OutputDir))
            {
                Directory.Delete(Params.OutputDir, true);
            }

            if (Directory.Exists(Params.RepositoryPath))
            {
                Directory.Delete(Params.RepositoryPath, true);
            }
        }

        /// <summary>
        /// These are the files Generate may modify. A file that does not exist is skipped, and
        /// restoring the backups leaves it absent.
        /// </summary>
        private void CreateBackupOfChangingFiles()
        {
            CopyToBackupFile(GetFilePathByName("Web.config"));
            CopyToBackupFile(StartupAuthFilePath);
            CopyToBackupFile(IdentityConfigFilePath);
            CopyToBackupFile(IdentityModelsFilePath);
            // The project file is copied along with its ".user" companion, so references and debug
            // settings written into them are restored on rollback.
            CopyToBackupFile(project.FullName);
            CopyToBackupFile(project.FullName + ".user");
        }

        private void CopyToBackupFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return;
            }

            FileInfo configFileSource = new FileInfo(fileName);
            string configFileCopyPath = Path.Combine(backupTempFolder, configFileSource.Name);

            // Backups are keyed by file name alone. A later file with the same name as one already
            // copied is not backed up.
            if(backupFiles.ContainsKey(configFileCopyPath))
            {
                return;
            }

            configFileSource.CopyTo(configFileCopyPath, true);
            backupFiles.Add(configFileCopyPath, configFileSource.FullName);
        }

        /// <summary>
        /// Each backup overwrites its original. Read-only attributes that were cleared earlier are
        /// not set again.
        /// </summary>
        private void RollbackFiles()
        {
            foreach(KeyValuePair<string,string> info in backupFiles)
            {
                FileInfo fileInfo = new FileInfo(info.Key);
                fileInfo.CopyTo(info.Value, true);
            }
        }

        /// <summary>
        /// This collects the OWIN source files that may need to change into the read-only list
        /// before it prompts. It returns true without any change when the project is not OWIN or
        /// keeps its existing authentication.
        /// </summary>
        private bool MakeWriatableFilesForOwinAuthentication()
        {
            if (!Params.IsOwinAuthMode || Params.AuthenticationType.HasFlag(AuthenticationType.UseExistingAuthMechanism))
            {
                return true;
            }

            FormReadOnlyList(new[] { StartupAuthFilePath }, wasReadOnly);

            if (Params.AuthenticationType.HasFlag(AuthenticationType.DigestAuthentication))
            {
                if (Params.IsWebSite)
                {
                    // Web sites have no separate IdentityModels file to patch, so only the
                    // identity config path is added.
                    FormReadOnlyList(new[] { IdentityConfigFilePath }, wasReadOnly);
                }
                else
                {
                    FormReadOnlyList(new[] { IdentityConfigFilePath, IdentityModelsFilePath }, wasReadOnly);
                }
            }

            // Only the startup auth file can make this method return false. The results for the
            // identity files are not checked.
            if (!MakeFileWritable(StartupAuthFilePath, wasReadOnly))
            {
                return false;
            }

            // Without Digest authentication, only the startup auth file is patched later, so
            // nothing else needs to become writable.
            if (!Params.AuthenticationType.HasFlag(AuthenticationType.DigestAuthentication))
            {
                return true;
            }

            if (!Params.IsWebSite)
            {
                MakeFileWritable(IdentityModelsFilePath, wasReadOnly);
            }

            MakeFileWritable(IdentityConfigFilePath, wasReadOnly);

            return true;
        }

        private void LogCantProceedMessageBecaussFileReadonly()
        {
            logMessage("Can not proceed, the file is read-only.");
            logMessage("Press \"Close\" to exit.");
        }

        private string IdentityModelsFilePath
        {
            get
            {
                // This is Models\IdentityModels.cs under the directory that contains the project
                // path.
                var modelsPath = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), ModelsFolderName);

                return Path.Combine(modelsPath, IdentityModelsCs);
            }
        }
        private string WebAppIdentityConfigFilePath
        {
            get
            {
                // For web applications this is App_Start\IdentityConfig.cs.
                var appStartPath = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), AppStartFolderName);

                return Path.Combine(appStartPath, IdentityConfigCs);
            }
        }
        
        //For WebSite projects classed UserManage and ApplicationUser are defind in the App_Code folder
        private string WebSiteIdentityConfigFilePath
        {
            get
            {
                // For web sites the identity config role is played by App_Code\IdentityModels.cs.
                var appCodePath = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), AppCodeFolderName);

                return Path.Combine(appCodePath, IdentityModelsCs);
            }
        }

        private string StartupAuthFilePath
        {
            get
            {
                // For example, a web site project in "C:\S" resolves to
                // "C:\S\App_Code\StartUp.Auth.cs".
                var appStartPath = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), Params.IsWebSite ? AppCodeFolderName : AppStartFolderName);

                return Path.Combine(appStartPath, StartupAuthCs);
            }
        }

        private void MergeIdentityModelsFile()
        {
            // A missing file is only logged and does not stop generation.
            if (File.Exists(IdentityModelsFilePath))
            {
                var IdentityConfigAuthCodeContext = File.ReadAllText(IdentityModelsFilePath);

                // Every occurrence of the single-type-argument manager parameter gets the string
                // key type added. Text without an exact match is left as it is.
                var newIdentityConfigAuthCodeContext = IdentityConfigAuthCodeContext.Replace("(UserManager<ApplicationUser> manager)", "(UserManager<ApplicationUser, string> manager)");


                System.IO.File.WriteAllText(IdentityModelsFilePath, newIdentityConfigAuthCodeContext);
            }
            else
            {
                logMessage("IdentityModels.cs wasn't found.");
            }
        }

        private void MergeIdentityConfigFile()
        {
            if (File.Exists(IdentityConfigFilePath))
            {
                var IdentityConfigAuthCodeContext = File.ReadAllText(IdentityConfigFilePath);
                // The base class UserManager<ApplicationUser> is replaced by
                // ApplicationUserManagerBase<ApplicationUser, string>.
                var newIdentityConfigAuthCodeConentx = IdentityConfigAuthCodeContext.Replace(": UserManager<ApplicationUser>",
                                                                                             ": ApplicationUserManagerBase<ApplicationUser, string>");

                var includeOfUsingStatement = string.Format("using {0}.{1};{2}", Params.ProjectName,
                                                                                 DigestAuthenticationString, Environment.NewLine);

                // The using directive goes at the very start of the file, ahead of any existing
                // usings or comments.
                newIdentityConfigAuthCodeConentx = newIdentityConfigAuthCodeConentx.Insert(0, includeOfUsingStatement);

                System.IO.File.WriteAllText(IdentityConfigFilePath, newIdentityConfigAuthCodeConentx);
            }
            else
            {
                logMessage("IdentityConfig class wasn't found.");
            }
        }

        /// <summary>
        /// This patches the startup auth source in two steps. First it adds using directives, then
        /// it inserts the code pattern just above the cookie authentication call.
        /// </summary>
        private void AddAuthCodeToStartupAuthFile(string startupFilePath, string nameSpaceOfSourceCode, string codePattern)
        {
            var startUpAuthConfig = File.ReadAllText(startupFilePath);
            
            //============Insert includes===========================

            var includeOfUsingStatement = string.Format("using {0}.{1};", Params.ProjectName,
                                                                           nameSpaceOfSourceCode);
            // New usings are inserted at the first "using " text found, matched
            // case-insensitively.
            var indexOfFirstUsingStatement = startUpAuthConfig.IndexOf("using ", StringComparison.InvariantCultureIgnoreCase);

            var confanewStartUpAuthConfigSourceContext = startUpAuthConfig.Insert(indexOfFirstUsingStatement, includeOfUsingStatement + Environment.NewLine);

            var EntityFrameWorkIncludeStatement = "using Microsoft.AspNet.Identity.EntityFramework;" + Environment.NewLine;

            if (confanewStartUpAuthConfigSourceContext.IndexOf(EntityFrameWorkIncludeStatement, StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                // This inserts at the same index, so the Entity Framework using ends up above the
                // new project using. It is added only when no identical line with a line break is
                // already present.
                confanewStartUpAuthConfigSourceContext = confanewStartUpAuthConfigSourceContext.Insert(indexOfFirstUsingStatement, EntityFrameWorkIncludeStatement);
            }

            //==============================

            bool shouldNewLineBeInserted;
            // The insertion point is computed on the text that already contains the new usings, so
            // the index matches the text being edited.
            int indexOfForsmAuthenticationInsertion = GetIndexOfInsertion(confanewStartUpAuthConfigSourceContext, "app.UseCookieAuthentication(",
                                                                          out shouldNewLineBeInserted);

            codePattern = shouldNewLineBeInserted ? Environment.NewLine + codePattern : codePattern;

            // Two line breaks follow the pattern, which separates it from the call or comment
            // below.
            confanewStartUpAuthConfigSourceContext = confanewStartUpAuthConfigSourceContext.Insert(indexOfForsmAuthenticationInsertion, codePattern + Environment.NewLine + Environment.NewLine);

            File.WriteAllText(startupFilePath, confanewStartUpAuthConfigSourceContext);
        }

        /// <summary>
        /// This method calculates an index of inserting the context
        /// </summary>
        /// <param name="startUpAuthConfig">string of startupAuth config file.</param>
        /// <param name="appCookieAuthenticationCode">Some code to identify the place of inserting</param>
        /// <param name="shouldNewLineBeInserted">Flag indicates whether we need to add a new line</param>
        /// <returns></returns>
        private int GetIndexOfInsertion(string startUpAuthConfig, string appCookieAuthenticationCode,out bool shouldNewLineBeInserted)
        {
            // This finds the start of the line that follows the last non-comment line above the
            // call. The returned index therefore falls before any comment lines directly above the
            // call. shouldNewLineBeInserted is true when that non-comment line has text.
            int indexOfInsertion =
                startUpAuthConfig.IndexOf(appCookieAuthenticationCode, StringComparison.InvariantCultureIgnoreCase);

            //============================

            var textBeforeInsertionIndex = startUpAuthConfig.Remove(indexOfInsertion + appCookieAuthenticationCode.Length - 1);

            // This is used only when the walk finds no usable line. It is one character before the
            // call.
            var startOfInsertionCode = indexOfInsertion - 1; //because \n( new line char)

            // The last element is the partial line that ends at the call text. The walk starts at
            // the line above it.
            var textBeforeInsertionIndexLines = textBeforeInsertionIndex.Split(new[] { Environment.NewLine }, StringSplitOptions.None).ToArray();

            var indexOfCurrentTextLine = textBeforeInsertionIndexLines.Length - 2;  //because the last element is already counted 

            while (indexOfCurrentTextLine >= 0)
            {
                // Lines are trimmed before the test, so indented comments are skipped too.
                string textLine = textBeforeInsertionIndexLines[indexOfCurrentTextLine].Trim();

                if (textLine.StartsWith("//"))
                {
                    indexOfCurrentTextLine--;
                    continue;
                }

                // A non-empty previous line means a blank line should separate it from the
                // inserted code.
                shouldNewLineBeInserted = textLine.Length > 0;

                if (indexOfCurrentTextLine + 1 <= textBeforeInsertionIndexLines.Length)
                {
                    // This returns the first match in the whole file of the following line's text,
                    // without trimming, so its leading whitespace is included.
                    return startUpAuthConfig.IndexOf(textBeforeInsertionIndexLines[indexOfCurrentTextLine + 1],
                                                     StringComparison.InvariantCultureIgnoreCase);
                }
                break;
            }

            // This point is reached only when every line above the call is a comment.
            shouldNewLineBeInserted = false;

            return startOfInsertionCode;
        }

        /// <summary>
        /// Collapses the project-tree
        /// </summary>
        /// <param name="project"></param>
        private static void CollapseAllOpenedHierarhyItems(Project project)
        {
            try
            {
                // This takes the first root item in Solution Explorer and collapses every expanded
                // child and its descendants. The first child under the root stays expanded.
                var uiHierarchy = (UIHierarchy)project.DTE.Windows.Item(Constants.vsWindowKindSolutionExplorer).Object;
                if (uiHierarchy.UIHierarchyItems.Count == 0)
                {
                    return;
                }
                UIHierarchyItem rootHierarchyElement = uiHierarchy.UIHierarchyItems.Item(1);
                // UI updates are suppressed while collapsing and turned back on after the root is
                // selected.
                rootHierarchyElement.DTE.SuppressUI = true;
                if (rootHierarchyElement.UIHierarchyItems.Count == 0)
                {
                    return;
                }

                var rootProjectHierarhyItem = rootHierarchyElement.UIHierarchyItems.Item(1);

                foreach (UIHierarchyItem item in rootHierarchyElement.UIHierarchyItems)
                {
                    if (item.UIHierarchyItems.Expanded)
                    {
                        Collapse(item, rootProjectHierarhyItem);
                    }
                }

                rootHierarchyElement.Select(vsUISelectionType.vsUISelectionTypeSelect);
                rootHierarchyElement.DTE.SuppressUI = false;
            }
            catch (Exception ex)
            {
                // Any failure is wrapped and thrown, and that reaches the catch block in Generate.
                throw new Exception("Collapsing of project tree is failed", ex);
            }
        }

        /// <summary>
        /// Collapses child-items of hierarchy project-tree 
        /// </summary>
        /// <param name="item"></param>
        private static void Collapse(UIHierarchyItem item, UIHierarchyItem rootProjectHierarhyItem )
        {
            // This works depth-first: children are collapsed before their parent, and only
            // expanded children with items are visited.
            foreach (UIHierarchyItem chieldItem in item.UIHierarchyItems)
            {
                if (chieldItem.UIHierarchyItems.Expanded && chieldItem.UIHierarchyItems.Count > 0)
                {
                    Collapse(chieldItem, rootProjectHierarhyItem);
                }
            }
            //don't close the project item
            if (ReferenceEquals(item, rootProjectHierarhyItem)) 
                return;

            // Every visited item except the protected project item ends up collapsed.
            item.UIHierarchyItems.Expanded = false;
        }
            
        /// <summary>
        /// Formes a list of attribute-protected files
        /// </summary>
        /// <param name="fileList"></param>
        private void FormReadOnlyList(string[] fileList, List<string> wasReadOnly)
        {
            // Paths that do not exist are skipped, because File.GetAttributes throws on a missing file.
            // Duplicate paths are added twice.
            foreach (var file in fileList)
                if (File.Exists(file) && (File.GetAttributes(file) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    wasReadOnly.Add(file);
        }

        private Form GetParentFormOfTheControl(Control control)
        {
            var parent = control;
            do
            {
                // The walk starts at the parent, so the control itself is never returned, and it
                // continues until it reaches a Form.
                parent = parent.Parent;
            } while (!(parent is Form));

            return parent as Form;
        }

        /// <summary>
        /// Makes file writable 
        /// </summary>
        /// <param name="filePath">a file path for resetting the attribute of protecting</param>
        /// <param name="wasReadOnly">list of namew files that were protected</param>
        /// <returns></returns>
        private bool MakeFileWritable(string filePath, List<string> wasReadOnly)
        {
            //Not read only file
            if (!wasReadOnly.Contains(filePath))
            {
                // A file absent from the list, or already writable, needs no prompt.
                return true;
            }

            // The user is asked only once for each generator. That answer then applies to every
            // later file. The dialog lists each collected file by name only.
            if (!overwriteReadonlyFiles.HasValue)
            {
                var StringForQuestion = new System.Text.StringBuilder();
                foreach (var file in wasReadOnly)
                    StringForQuestion.AppendFormat("    \"{0}\"{1}", Path.GetFileName(file), Environment.NewLine);

                var confirm = MessageBox.Show(GetParentFormOfTheControl(v) as IWin32Window,
                                              "The following files are marked as read-only, but need to be modified by the wizard:" +
                                              Environment.NewLine + StringForQuestion +
                                              "Remove the read-only flag and modify these files?",
                                              WizardForm.FormHeader,
                                              MessageBoxButtons.YesNo,
                                              MessageBoxIcon.Question);

                // Any answer other than Yes is stored as a refusal.
                overwriteReadonlyFiles = DialogResult.Yes == confirm;
            }

            //Make file writable
            if (overwriteReadonlyFiles.GetValueOrDefault() || !overwriteReadonlyFiles.HasValue)
            {
                // Only the read-only bit is cleared, and all other attributes are kept.
                File.SetAttributes(filePath, RemoveAttribute(File.GetAttributes(filePath), FileAttributes.ReadOnly));

                return true;
            }

            //If Files should not be or can not be overwritten.
            return false;
        }

        private string GetFilePathByName(string fileName)
        {
            // When the item has no open document but has files, its first file name is used.
            // Otherwise the open document's full name is used.
            if (project.ProjectItems.Item(fileName).Document == null && project.ProjectItems.Item(fileName).FileCount > 0)
            {
                return project.ProjectItems.Item(fileName).FileNames[0];
            }
            else
            {
                return project.ProjectItems.Item(fileName).Document.FullName;
            }
        }

        /// <summary>
        /// Read auth mode from website or web app config.
        /// </summary>
        /// <param name="projPath">Path to project folder</param>
        private static string ReadAuthModeFromWebConfig(string projPath)
        {
            // Returns null when web.config is not in the given folder.
            string webConfigPath = Path.Combine(projPath, "web.config");
            return File.Exists(webConfigPath) ? GetMode(webConfigPath) : null;
        }

        /// <summary>
        /// Read auth mode vith config path.
        /// </summary>
        /// <param name="file">Path to config</param>
        private static string GetMode(string file)
        {
            // Any failure returns null: the XML may not parse, or the authentication element or
            // its mode attribute may be missing.
            try 
            {
                var doc = new XmlDocument();
                doc.Load(file);
                XmlNode node = doc.DocumentElement.SelectSingleNode("/configuration/system.web/authentication");
                // For example, <authentication mode="Forms"/> returns "Forms".
                return node.Attributes["mode"].InnerText;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
