/*
 * Adds a WebDAV server implementation to an existing Visual Studio web site, or to a C# or VB web
 * application project, through the EnvDTE automation model. The constructor inspects the project
 * and fills the shared Params settings. It looks at the project kind, the Web.config
 * authentication mode, OWIN and routing references, the target framework and any existing ASP.NET
 * Identity files. Generate backs up the files it may edit into a temporary folder and clears
 * read-only flags after a single user prompt. It then runs p's template processing, installs NuGet
 * packages, adds references and generated files, sets debug start options and splices
 * authentication code into StartUp.Auth. If any step throws, p.RollBack is called;
 * RollBackFinished, wired to p's OnRollbackFinished event, copies the backups back and deletes
 * generated folders, and the backup folder is removed whether or not Generate succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GalsaZa.WebDav.Server.SampleGenerator;
using EnvDTE;
using System.Xml;
using Microsoft.VisualStudio.ComponentModelHost;
using NuGet.VisualStudio;
using System.Windows.Forms;
using GalsaZa.WebDAV.Server.Wizard.Forms;

namespace GalsaZa.WebDAV.Server.Wizard.Generator
{

    /// <summary>
    /// Holds one target project for its whole life. The constructor must run first because it
    /// creates the backup folder and sets every path-dependent Params value. Generate is then
    /// called with the wizard view, and it reuses the backup list, the read-only list and the
    /// cached prompt answer kept in the fields below.
    /// </summary>
    public class AddToExistingProjectGenerator : GeneratorBase
    {

        /// <summary>
        /// File names looked up in the project. StartUp.Auth is under App_Code for web sites and
        /// App_Start for web applications, IdentityConfig is under App_Start, and IdentityModels is
        /// under Models.
        /// </summary>
        private const string StartupAuthCs = "StartUp.Auth.cs";
        private const string StartupAuthVb = "StartUp.Auth.vb";
        private const string IdentityConfigCs = "IdentityConfig.cs";
        private const string IdentityConfigVb = "IdentityConfig.vb";
        private const string IdentityModelsCs = "IdentityModels.cs";
        private const string IdentityModelsVb = "IdentityModels.vb";
        /// <summary>
        /// Used both as the namespace suffix in the generated Imports or using lines and as the
        /// nameSpaceOfSourceCode argument for Digest code.
        /// </summary>
        private const string DigestAuthenticationString = "DigestAuthentication";
        private const string AppStartFolderName = "App_Start";
        private const string AppCodeFolderName = "App_Code";
        private const string ModelsFolderName = "Models";
        /// <summary>
        /// Random folder under the system temp path, created in the constructor. Generate's finally
        /// block deletes it, so backups exist only while Generate runs.
        /// </summary>
        private readonly string backupTempFolder;



        /// <summary>
        /// "Project" instance to wich a generator is added.
        /// </summary>
        private readonly Project project;

        private GalsaZa.WebDav.Server.SampleGenerator.TemplateProcessor p;
        private Forms.StepFinal v;



        /// <summary>
        /// Thin wrapper so status text goes through the same BeginInvoke path as the messages
        /// raised by p.
        /// </summary>
        private void logMessage(string message)
        {
            StepForward(message);
        }

        /// <summary>
        /// Static check for the wizard. A web site counts as having WebDAV when the DLL file is
        /// present in its bin folder, and a C# or VB project counts when it has a reference whose
        /// name equals the DLL name without extension. Any other project kind returns false.
        /// </summary>
        public static bool IsWebDavAlreadyAdded(Project project)
        {
            // Check web site
            if (project.Kind == EnvDTEProjectKind.WebSite)
            {
                // For web sites the code treats GetFullPath as the site folder itself, so bin is
                // combined directly with it instead of going through GetDirectoryName.
                string pathBin = Path.Combine(project.GetFullPath(), "bin");
                if (File.Exists(Path.Combine(pathBin, Path.GetFileName(Config.PathToGalsaZaWebDavDll))))
                    return true;
            }

            // Check project
            if (project.Kind == EnvDTEProjectKind.CSharpProjectTypeGuid || project.Kind == EnvDTEProjectKind.VisualBasicProjectTypeGuid)
            {
                VSLangProj.VSProject proj = (VSLangProj.VSProject)project.Object;
                foreach (VSLangProj.Reference o in proj.References)
                {
                    // Exact, case-sensitive comparison. A DLL path ending in Foo.dll matches only
                    // a reference named exactly Foo.
                    if (o.Name == Path.GetFileNameWithoutExtension(Config.PathToGalsaZaWebDavDll))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fills Params from the project and from fixed defaults; nothing on disk is changed except
        /// creating the empty backup folder. Storage, hosting, authentication storage and similar
        /// values set here are defaults that later wizard steps may overwrite before Generate runs.
        /// </summary>
        public AddToExistingProjectGenerator(Project project, string license, bool isCalDav)
        {
            Params.BuildType = BuildType.Wizard;
            // This version string is the one passed to every GalsaZa.WebDAV.Server* package
            // install in Generate.
            Params.PackageVersionName = "9.1.5460-Beta";
            this.project = project;
            // Must be set before the StartUp.Auth and IdentityConfig path properties are used on
            // the next lines, because those properties choose App_Code or App_Start from
            // IsWebSite.
            Params.IsWebSite = project.Kind == EnvDTEProjectKind.WebSite;
            // The result is null when web.config is missing, cannot be parsed or has no
            // authentication element; see GetMode.
            Params.WebConfigAuthMode = ReadAuthModeFromWebConfig(Path.GetDirectoryName(project.GetFullPath()));
            Params.IsOwinAuthMode = DetectOwin(project);
            Params.IsStartupAuthFound = File.Exists(StartupCsAuthFilePath) || File.Exists(StartupVbAuthFilePath);
            Params.IsIdentityConfigFound = File.Exists(IdentityCsConfigFilePath) || File.Exists(IdentityVbConfigFilePath);
            // IdentityModels is looked up only in the Models folder, for both web sites and
            // projects, and either language's file counts.
            Params.IsIdentityModelsFound = File.Exists(Path.Combine(Path.Combine(Path.GetDirectoryName(project.GetFullPath()), ModelsFolderName), IdentityModelsCs))
                                        || File.Exists(Path.Combine(Path.Combine(Path.GetDirectoryName(project.GetFullPath()), ModelsFolderName), IdentityModelsVb));
            // True when either the C# or the VB StartUp.Auth file already calls
            // app.UseCookieAuthentication(.
            Params.IsFormsCookiesCodeExisting = DetectFormsCookiesCode(StartupCsAuthFilePath) || DetectFormsCookiesCode(StartupVbAuthFilePath);
            Params.VsixImplementation = true;
            // TrimEnd removes a trailing backslash, since GetFileNameWithoutExtension on a path
            // ending in a separator returns an empty string. For example, C:\Sites\MySite\ gives
            // MySite, and C:\Src\App\App.csproj gives App, so ProjectName becomes
            // App.WebDAVServerImpl.
            Params.InitialProjectName = Path.GetFileNameWithoutExtension(project.GetFullPath().TrimEnd('\\'));
            Params.ProjectName = Path.GetFileNameWithoutExtension(project.GetFullPath().TrimEnd('\\')) + ".WebDAVServerImpl";
            Params.PathToConverterExe = String.Format(@"{0}\Tools\GalsaZa.ConvertToVB.exe", Config.PathToCallingAssembly);
            Params.PathToNugetExe = String.Format(@"{0}\Tools\nuget.exe", Config.PathToCallingAssembly);
            Params.License = license;
            Params.PathToGalsaZaWebDavDll = Config.PathToGalsaZaWebDavDll;
            Params.PathToRefactoringEssentialsDll = Config.PathToRefactoringEssentialsDll;
            Params.ProjectRootFolder = Path.GetDirectoryName(project.GetFullPath());
            Params.AuthStorage = AuthenticationStorage.Custom;
            Params.Hosting = HostingEnvironment.IIS;
            Params.SampleModelPath = Config.SampleModelPath;
            Params.GenerateStorage = true;
            Params.DualModeAuthentication = true;
            Params.ConfigureMembershipProviderIfNeeded = false;
            Params.VisualStudioVersion = project.DTE.Version;
            // Visual Studio 2010 gets a SQL Express user-instance connection, and all other
            // versions get LocalDB v11.0. Both attach WebDav.mdf under App_Data through the
            // |DataDirectory| token.
            if (Params.IsVisualStudio2010)
                Params.SqlConnectionString = @"data source=.\SQLEXPRESS;Integrated Security=SSPI;AttachDBFilename=|DataDirectory|\WebDav\DB\webdav.mdf;User Instance=true";
            else
                Params.SqlConnectionString = @"Server=(localdb)\v11.0;Integrated Security=SSPI;AttachDbFileName=|DataDirectory|\WebDav\DB\WebDav.mdf";
            // Stored as the bare version text after Version=v, for example 4.7.2.
            Params.TargetFramework = GetTargetFramework(project);

            string pathWebConfig = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), "Web.config");
            if (File.Exists(pathWebConfig))
            {
                bool mvcProject;
                // Routing configuration is requested when Web.config or the references already
                // mention System.Web.Routing, or when the project references MVC. Without a
                // Web.config, AddRoutingConfig keeps its current value.
                bool existingRoutingConfiguration = DetectRouting(pathWebConfig, project, out mvcProject);
                Params.AddRoutingConfig = existingRoutingConfiguration || mvcProject;
            }

            if (project.Kind == EnvDTEProjectKind.WebSite)
            {
                // Web sites get their generated code under App_Code\WebDAVServerImpl and logs
                // under App_Data, both rooted at the site folder.
                Params.OutputDir = Path.Combine(project.GetFullPath(), @"App_Code\WebDAVServerImpl");
                Params.LogPath = Path.Combine(project.GetFullPath(), @"App_Data\WebDav\Logs");
            }
            if ((project.Kind == EnvDTEProjectKind.CSharpProjectTypeGuid ||
                project.Kind == EnvDTEProjectKind.VisualBasicProjectTypeGuid))
            {
                // Language is set only for project kinds. For a web site it keeps whatever value
                // Params already holds.
                Params.Language = project.Kind == EnvDTEProjectKind.VisualBasicProjectTypeGuid ? LanguageType.VisualBasic : LanguageType.CSharp;
                Params.OutputDir = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), "WebDAVServerImpl");
                Params.LogPath = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), @"App_Data\WebDav\Logs");
            }
            // Generate copies the generated wwwroot content here when a custom GET handler is
            // used.
            Params.WWWRootDir = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), @"wwwroot");

            // WebSockets is enabled unless CalDAV was chosen. Generate later installs
            // Newtonsoft.Json whenever WebSockets is on.
            if (!isCalDav) {
                Params.WebSockets = true;
            }
            // Created here and not in Generate, so the folder exists before
            // CreateBackupOfChangingFiles copies into it.
            backupTempFolder = GetTemporaryDirectory();
            Params.DASL = true;
            // Resolves to a packages folder beside the project folder. For example, C:\Src\App
            // gives C:\Src\App\..\packages.
            Params.PackagesFolder = Params.ProjectRootFolder + "\\..\\packages";
        }

        /// <summary>
        /// Combines the temp path with a random file name and creates the directory, so each
        /// generator instance gets its own backup folder.
        /// </summary>
        private string GetTemporaryDirectory()
        {
            string tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempDirectory);
            return tempDirectory;
        }

        /// <summary>
        /// A web site has one IdentityConfig location for both languages, so this property and the
        /// VB one return the same path when IsWebSite is true.
        /// </summary>
        public string IdentityCsConfigFilePath
        {
            get
            {
                return Params.IsWebSite ? this.WebSiteIdentityConfigFilePath : this.WebAppIdentityCsConfigFilePath;
            }
        }

        public string IdentityVbConfigFilePath
        {
            get
            {
                return Params.IsWebSite ? this.WebSiteIdentityConfigFilePath : this.WebAppIdentityVbConfigFilePath;
            }
        }

        /// <summary>
        /// Plain text search, case-insensitive, for the cookie middleware call. A missing file
        /// counts as no cookie code.
        /// </summary>
        private bool DetectFormsCookiesCode(string startupAuthFilePath)
        {
            if (File.Exists(startupAuthFilePath))
            {
                string statupAuthFile = File.ReadAllText(startupAuthFilePath);
                return statupAuthFile.IndexOf("app.UseCookieAuthentication(", StringComparison.InvariantCultureIgnoreCase) != -1;
            }
            return false;
        }

        /// <summary>
        /// OWIN is detected by a reference named exactly Owin or Microsoft.Owin. The project model
        /// is tried first and the web site model second; if the project is neither, it returns
        /// false.
        /// </summary>
        private bool DetectOwin(Project project)
        {
            VSLangProj.VSProject proj = project.Object as VSLangProj.VSProject;
            if (proj == null)
            {
                VsWebSite.VSWebSite webSiteProject = project.Object as VsWebSite.VSWebSite;
                if (webSiteProject == null)
                    return false;
                return webSiteProject.References.OfType<VsWebSite.AssemblyReference>()
                    .Any(r => r.Name == "Owin" || r.Name == "Microsoft.Owin");
            }
            else
            {
                return proj.References.OfType<VSLangProj.Reference>()
                    .Any(r => r.Name == "Owin" || r.Name == "Microsoft.Owin");
            }

        }

        /// <summary>
        /// Returns whether routing is present and reports MVC through the out parameter. When
        /// webConfigPath is null, only the project references are checked, which is how Generate
        /// calls it after packages are installed.
        /// </summary>
        private static bool DetectRouting(string webConfigPath, Project project, out bool mvcProject)
        {
            mvcProject = false;
            bool existingRoutingConfiguration = false;
            if (webConfigPath != null)
                existingRoutingConfiguration = File.ReadAllText(webConfigPath).IndexOf("System.Web.Routing", StringComparison.Ordinal) > 0;

            VSLangProj.VSProject vsproject = project.Object as VSLangProj.VSProject;
            if (vsproject != null)
            {
                // For a web site, Object is not a VSProject, so only the Web.config text decides
                // routing and mvcProject stays false.
                foreach (VSLangProj.Reference r in vsproject.References)
                {
                    if (r.Name == "System.Web.Routing")
                        existingRoutingConfiguration = true;
                    if (r.Name == "System.Web.Mvc")
                        mvcProject = true;
                }
            }
            return existingRoutingConfiguration;
        }

        /// <summary>
        /// Reads the TargetFrameworkMoniker property and keeps the text after Version=v. For
        /// example, .NETFramework,Version=v4.7.2 gives 4.7.2.
        /// </summary>
        private static string GetTargetFramework(Project project)
        {
            string targetFrameworkMoniker = project.Properties.Item("TargetFrameworkMoniker").Value.ToString();
            return targetFrameworkMoniker.Substring(targetFrameworkMoniker.IndexOf("Version=v", StringComparison.Ordinal) + "Version=v".Length);
        }

        /// <summary>
        /// Rollback messages are shown through the same Forward call with a leading minus sign, for
        /// example -Web.config.
        /// </summary>
        private void RollBackStep(string message)
        {
            v.BeginInvoke(new Action<string>(v.Forward), "-" + message);
        }

        /// <summary>
        /// BeginInvoke queues Forward on the thread that owns v's handle and returns without
        /// waiting. This requires v to be set, which Generate does before wiring the events.
        /// </summary>
        private void StepForward(string message)
        {
            v.BeginInvoke(new Action<string>(v.Forward), message);
        }

        /// <summary>
        /// Clears only the given bits. For example, ReadOnly|Archive with ReadOnly removed leaves
        /// Archive.
        /// </summary>
        private static FileAttributes RemoveAttribute(FileAttributes attributes, FileAttributes attributesToRemove)
        {
            return attributes & ~attributesToRemove;
        }

        /// <summary>
        /// Runs every change in a fixed order: backup, read-only handling, template processing,
        /// packages, references and items, start options, StartUp.Auth edits, save, and tree
        /// collapse. It returns false without further changes when the user refuses to clear
        /// read-only flags. Any exception rolls back through p and is rethrown, and the backup
        /// folder is always deleted at the end.
        /// </summary>
        public override bool Generate(object view)
        {
            this.NpmCommandFailed = false;
            // Backups are taken before anything is touched so RollbackFiles can restore the exact
            // originals. The reset flag lets the caller tell a failed npm install apart from a
            // failed generation.
            this.CreateBackupOfChangingFiles();
            p = new GalsaZa.WebDav.Server.SampleGenerator.TemplateProcessor();
            v = view as Forms.StepFinal;
            // Messages and rollback notifications raised by p are routed to the view through
            // StepForward, RollBackStep and RollBackFinished.
            p.OnMessage += new Action<string>(StepForward);
            p.OnRollback += new Action<string>(RollBackStep);
            p.OnRollbackFinished += new Action(RollBackFinished);
            string projectName;
            try
            {
                // Kept for the SaveAs call near the end, which writes the project back under the
                // same file name.
                projectName = project.FullName;

                // Only files that exist and are currently read-only are recorded. MakeFileWritable
                // later acts only on files in this list.
                this.FormReadOnlyList(new string[] {
                    this.GetFilePathByName("Web.config"),
                    project.GetFullPath()
                }, wasReadOnly);

                // The first MakeFileWritable call that finds a read-only file shows the prompt. A
                // No answer is cached, so every later call also returns false.
                bool resultOfMakingFilesForOwinAuthentication = MakeWriatableFilesForOwinAuthentication();
                if (!resultOfMakingFilesForOwinAuthentication)
                {
                    this.LogCantProceedMessageBecaussFileReadonly();
                    return false;
                }
                bool resultOfMakingWebConfigWritable = MakeFileWritable(this.GetFilePathByName("Web.config"), wasReadOnly);
                if (!resultOfMakingWebConfigWritable)
                {
                    this.LogCantProceedMessageBecaussFileReadonly();
                    return false;
                }
                MakeFileWritable(project.GetFullPath(), wasReadOnly);
                // Template output is written only after the files it edits have been made
                // writable.
                p.ProcessTemplate(Params);

                if (Params.AddCustomGetHandler && !Params.CalDav && !Params.CardDav)
                {
                    // The generated wwwroot is copied into the project's wwwroot and then dropped
                    // from p.FilesGenerated, so the later loop over that map does not add those
                    // files. They are added from WWWRootDir instead.
                    DirectoryInfo source = new DirectoryInfo(Path.Combine(Params.OutputDir, "wwwroot"));
                    source.CopyDirectory(new DirectoryInfo(Params.WWWRootDir)); ;

                    // ToList takes a snapshot first, because removing keys from a Dictionary while
                    // enumerating it throws.
                    foreach (KeyValuePair<string, string> item in p.FilesGenerated.Where(k => k.Value.IndexOf("wwwroot") != -1).ToList())
                        p.FilesGenerated.Remove(item.Key);

                    logMessage("Getting client scripts from npm");
                    // For example, root C:\Src\App gives npm install webdav.client --prefix
                    // "C:\Src\App\wwwroot\js" & exit. The trailing & exit ends the cmd session
                    // once npm returns.
                    string npmInstallCommand = String.Format("npm install webdav.client --prefix \"{0}\\wwwroot\\js\" & exit", Params.ProjectRootFolder.TrimEnd('\\'));
                    // A non-zero exit code is only recorded in NpmCommandFailed; generation
                    // continues without the client scripts.
                    if (p.ExcecuteCommand("cmd.exe", npmInstallCommand, Params) != 0)
                    {
                        this.NpmCommandFailed = true;
                    }
                }

                logMessage("Adding package GalsaZa.WebDAV.Server");
                // The NuGet installer service is obtained from Visual Studio's MEF component
                // model. InstallPackage with a null source and ignoreDependencies false also
                // installs the package's dependencies.
                IComponentModel componentModel = (IComponentModel)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SComponentModel));
                IVsPackageInstaller installer = componentModel.GetService<IVsPackageInstaller>();
                installer.InstallPackage(null, project, "GalsaZa.WebDAV.Server", Params.PackageVersionName, false);


                // Exactly one hosting package is added: HttpListener for the Listener host and the
                // Web package for every other host.
                if (Params.Hosting == HostingEnvironment.Listener)
                {
                    logMessage("Adding package GalsaZa.WebDAV.Server.HttpListener");
                    installer.InstallPackage(null, project, "GalsaZa.WebDAV.Server.HttpListener", Params.PackageVersionName, false);
                }
                else
                {
                    logMessage("Adding package GalsaZa.WebDAV.Server.Web");
                    installer.InstallPackage(null, project, "GalsaZa.WebDAV.Server.Web", Params.PackageVersionName, false);
                }

                // RuntimeInformation 4.3.0 is added only for targets older than .NET Framework
                // 4.7.1.
                if (!Params.TargetFramework471OrLater)
                {
                    logMessage("Adding package System.Runtime.InteropServices.RuntimeInformation");
                    installer.InstallPackage(null, project, "System.Runtime.InteropServices.RuntimeInformation", "4.3.0", false);
                }

                if (Params.WebSockets)
                {
                    logMessage("Adding package Newtonsoft.Json");
                    installer.InstallPackage(null, project, "Newtonsoft.Json", "10.0.2", false);
                }

                // For web site add references and packages
                if (project.Object is VsWebSite.VSWebSite)
                {
                    // Web sites have no project file, so GAC references and the Collab package are
                    // added through the VSWebSite model.
                    VsWebSite.VSWebSite webSite = this.project.Object as VsWebSite.VSWebSite;
                    // System.DirectoryServices assemblies are needed only when ACL support is
                    // combined with NTLM authentication.
                    if (Params.ACL && Params.AuthenticationType.HasFlag(AuthenticationType.Ntlm))
                    {
                        logMessage("Adding references to System.DirectoryServices.*");
                        webSite.References.AddFromGAC("System.DirectoryServices, Version=4.0.0.0, Culture=neutral, PublicKeyToken=B03F5F7F11D50A3A");
                        webSite.References.AddFromGAC("System.DirectoryServices.AccountManagement, Version=4.0.0.0, Culture=neutral, PublicKeyToken=B77A5C561934E089");
                    }

                    if (Params.CardDav || Params.CalDav)
                    {
                        logMessage("Adding package GalsaZa.Collab");
                        installer.InstallPackage(null, project, "GalsaZa.Collab", "1.0.0.732", false);
                    }

                    // Refresh makes the site pick up the bin and reference changes made above.
                    webSite.Refresh();
                }



                // For web application and C# projects add references and generated files
                if (project.Kind == EnvDTEProjectKind.CSharpProjectTypeGuid ||
                        project.Kind == EnvDTEProjectKind.VisualBasicProjectTypeGuid)
                {

                    // For C# and VB projects the same references are added through VSLangProj,
                    // followed by the generated files.
                    VSLangProj.VSProject proj = (VSLangProj.VSProject)project.Object;
                    if (Params.ACL && Params.AuthenticationType.HasFlag(AuthenticationType.Ntlm))
                    {
                        logMessage("Adding references to System.DirectoryServices.*");
                        proj.References.Add("System.DirectoryServices, Version=4.0.0.0, Culture=neutral, PublicKeyToken=B03F5F7F11D50A3A");
                        proj.References.Add("System.DirectoryServices.AccountManagement, Version=4.0.0.0, Culture=neutral, PublicKeyToken=B77A5C561934E089");
                    }

                    if (Params.CardDav || Params.CalDav)
                    {
                        logMessage("Adding package GalsaZa.Collab");
                        installer.InstallPackage(null, project, "GalsaZa.Collab", "1.0.0.732", false);
                    }

                    bool mvcProject;
                    // Checked again after the package installs, so a System.Web.Routing reference
                    // added by a package counts. The reference is added only for MVC projects that
                    // still lack it.
                    bool existingRoutingConfiguration = DetectRouting(null, project, out mvcProject);
                    if (!existingRoutingConfiguration && mvcProject)
                    {
                        proj.References.Add("System.Web.Routing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=B03F5F7F11D50A3A");
                    }
                    // Digest authentication needs the Microsoft.VisualBasic assembly, so it is
                    // referenced for any language.
                    if (Params.AuthenticationType.HasFlag(AuthenticationType.Digest))
                        proj.References.Add("Microsoft.VisualBasic");
                    // Adds everything under OutputDir in one call; the loop below then handles
                    // generated files outside it.
                    project.ProjectItems.AddFromDirectory(Params.OutputDir);
                    foreach (var item in p.FilesGenerated.Values)
                    {
                        // Under IsVisualStudio2014, files inside OutputDir are also added one by
                        // one.
                        if (Params.IsVisualStudio2014 && item.StartsWith(Params.OutputDir))
                        {
                            project.ProjectItems.AddFromFile(item);
                            continue;
                        }

                        // Of the remaining files, .csproj files and files under OutputDir are
                        // skipped. Files whose path does not contain ProjectRootFolder are also
                        // skipped, so only generated files elsewhere in the project tree become
                        // items.
                        if (Path.GetExtension(item).ToLower() != ".csproj"
                            && !item.StartsWith(Params.OutputDir, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (item.IndexOf(Params.ProjectRootFolder, StringComparison.InvariantCultureIgnoreCase) == -1)
                            {
                                continue;
                            }
                            project.ProjectItems.AddFromFile(item);
                            continue;
                        }
                    }

                    if (Params.AddCustomGetHandler && !Params.CalDav && !Params.CardDav)
                    {
                        // Every file of the project's wwwroot is added except the Help and Tests
                        // folders of the npm package.
                        foreach (var item in FileEnumerator.EnumerateDirectory(Params.WWWRootDir, null, false)
                            .Where(f => f.IndexOf("js\\node_modules\\webdav.client\\Help") == -1 && f.IndexOf("js\\node_modules\\webdav.client\\Tests") == -1))
                            project.ProjectItems.AddFromFile(item);

                        // The npm install is added to the pre-build event only when a custom GET
                        // handler was generated, and any existing pre-build event is kept.
                        string npmPreBuild = "npm install webdav.client --prefix \"$(ProjectDir)wwwroot\\js\"";
                        // Convert.ToString turns a null property value into an empty string. An
                        // existing pre-build command is kept, and the npm line is appended after a
                        // newline.
                        string existingPreBuild = Convert.ToString(project.Properties.Item("PreBuildEvent").Value);
                        project.Properties.Item("PreBuildEvent").Value = String.IsNullOrEmpty(existingPreBuild) ? npmPreBuild : existingPreBuild + Environment.NewLine + npmPreBuild;
                    }
                }


                // Web sites get the Digest assembly reference here from the GAC, because the
                // project branch above does not apply to them.
                if (Params.IsWebSite)
                {
                    VsWebSite.VSWebSite webSite = (VsWebSite.VSWebSite)(this.project.Object);
                    if (Params.AuthenticationType.HasFlag(AuthenticationType.Digest))
                    {
                        webSite.References.AddFromGAC("Microsoft.VisualBasic");
                    }

                }

                // Start options are chosen from the project type GUIDs, not from Kind, so a web
                // application is recognised by its flavour GUID.
                IList<Guid> projectTypes = project.GetProjectTypeGuids();

                // Set Debug start actions for web site and web application projects
                if (Params.OpenWebDAVFolder)
                {
                    // OpenWebDAVFolder takes priority over StartProgram. Exactly one of the two,
                    // or neither, is applied.
                    if (projectTypes.Contains(EnvDTEProjectType.WebSite))
                    {
                        logMessage("Setting Web Site Start Action");
                        project.Properties.Item("StartAction").Value = 1; // Specific Page
                        // The leading slash is removed because the start page is stored relative
                        // to the site root. For example, /DAV/ becomes DAV/.
                        project.Properties.Item("StartPage").Value = Params.DavUrlPrefix.TrimStart('/');
                    }
                    else if (projectTypes.Contains(EnvDTEProjectType.WebApplication))
                    {
                        logMessage("Setting Web Application Start Action");
                        project.Properties.Item("WebApplication.DebugStartAction").Value = 1; // Specific Page
                        project.Properties.Item("WebApplication.StartPageUrl").Value = Params.DavUrlPrefix.TrimStart('/');
                    }

                }
                else if (!String.IsNullOrEmpty(Params.StartProgram))
                {
                    if (projectTypes.Contains(EnvDTEProjectType.WebSite))
                    {
                        logMessage("Setting Web Site Start Action");
                        project.Properties.Item("StartAction").Value = 2; // Program
                        project.Properties.Item("StartProgram").Value = Params.StartProgram;
                        project.Properties.Item("StartArguments").Value = Params.StartArguments;
                        // A port is fixed only when FixedDevelopmentServerPort is positive; zero
                        // keeps dynamic port assignment.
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
                        project.Properties.Item("WebApplication.DebugStartAction").Value = 2; // Program
                        project.Properties.Item("WebApplication.StartExternalProgram").Value = Params.StartProgram;
                        project.Properties.Item("WebApplication.StartCmdLineArguments").Value = Params.StartArguments;
                        if (Params.FixedDevelopmentServerPort > 0)
                        {
                            logMessage("Setting fixed development server port");
                            project.Properties.Item("WebApplication.AutoAssignPort").Value = false;
                            project.Properties.Item("WebApplication.DevelopmentServerPort").Value = Params.FixedDevelopmentServerPort;
                        }
                    }
                }


                // Merging the Code to StartupAuth
                if (Params.IsOwinAuthMode && !Params.AuthenticationType.HasFlag(AuthenticationType.Digest))
                {
                    // The StartUp.Auth file is chosen by Params.Language. Its folder depends on
                    // IsWebSite, as in StartupCsAuthFilePath.
                    string startupAuthFile = Params.Language == LanguageType.VisualBasic ? StartupVbAuthFilePath : StartupCsAuthFilePath;
                    if (File.Exists(startupAuthFile))
                    {
                        // For web sites the Basic pattern's ApplicationUserManager type is
                        // replaced with UserManager before insertion; projects get the pattern
                        // unchanged.
                        if (Params.AuthenticationType.HasFlag(AuthenticationType.Basic))
                        {
                            if (Params.IsWebSite)
                            {
                                string codePattern = string.Empty;
                                if (Params.Language == LanguageType.VisualBasic)
                                {
                                    codePattern = RS.VbBasicAuthCodePattern.Replace("ApplicationUserManager)", "UserManager)");
                                }
                                else
                                {
                                    codePattern = RS.CsBasicAuthCodePattern.Replace("ApplicationUserManager>", "UserManager>");
                                }
                                // The BasicAuthentication namespace under ProjectName is imported
                                // at the top of the file, and the pattern is placed before
                                // app.UseCookieAuthentication(.
                                AddAuthCodeToStartupAuthFile(startupAuthFile, "BasicAuthentication", codePattern);
                            }
                            else
                            {
                                AddAuthCodeToStartupAuthFile(startupAuthFile, "BasicAuthentication", Params.Language == LanguageType.VisualBasic ?
                                    RS.VbBasicAuthCodePattern : RS.CsBasicAuthCodePattern);
                            }
                        }
                        else if (Params.AuthenticationType.HasFlag(AuthenticationType.Digest))
                        {
                            if (Params.IsWebSite)
                            {
                                string codePattern = string.Empty;
                                if (Params.Language == LanguageType.VisualBasic)
                                {
                                    codePattern = RS.VbDidgestAuthCodePattern.Replace("ApplicationUser, ApplicationUserManager,", "ApplicationUser, UserManager,");
                                }
                                else
                                {
                                    codePattern = RS.CsDidgestAuthCodePattern.Replace("ApplicationUser, ApplicationUserManager,", "ApplicationUser, UserManager,");
                                }
                                AddAuthCodeToStartupAuthFile(startupAuthFile, DigestAuthenticationString, codePattern);
                            }
                            else
                            {
                                AddAuthCodeToStartupAuthFile(startupAuthFile, DigestAuthenticationString, Params.Language == LanguageType.VisualBasic ?
                                    RS.VbDidgestAuthCodePattern : RS.CsDidgestAuthCodePattern);
                                MergeIdentityModelsFile();
                            }

                            MergeIdentityConfigFile();
                        }
                        // MSOFBA code is tested separately from Basic, so both blocks can end up
                        // in the same StartUp.Auth file.
                        if (Params.AuthenticationType.HasFlag(AuthenticationType.Msofba))
                        {
                            AddAuthCodeToStartupAuthFile(startupAuthFile, "MSOFBAuthentication", Params.Language == LanguageType.VisualBasic ?
                                RS.VbMsofbaCodePattern : RS.CsMsofbaCodePattern);
                        }
                    }
                    else
                    {
                        // A missing StartUp.Auth file is reported but does not stop generation.
                        logMessage("StartupAuth wasn't found.");
                    }
                }
                if (!projectTypes.Contains(EnvDTEProjectType.WebSite))
                {
                        // Web sites have no project file, so only projects are saved, back to the
                        // file name captured at the start.
                        project.SaveAs(projectName);
                }



                if (Params.Storage == StorageType.Blank)
                {
                    logMessage("Collapsing project tree");
                    // Collapsing runs only for blank storage. A failure here is rethrown and
                    // triggers the rollback below.
                    CollapseAllOpenedHierarhyItems(project);
                }



            }
            catch
            {
                // The catch block runs before finally, so the backups still exist while p.RollBack
                // raises the events that restore them. The original exception is then rethrown to
                // the caller.
                p.RollBack();
                throw;
            }
            finally
            {
                // Runs on success, on the early false returns and on failure.
                DeleteTempFolder();
            }
            return true;
        }

        /// <summary>
        /// Removes the backup folder and everything in it. Any error is reported as a message
        /// instead of thrown, so it cannot replace an exception already leaving Generate.
        /// </summary>
        private void DeleteTempFolder()
        {
            try
            {
                if (Directory.Exists(this.backupTempFolder))
                {
                    Directory.Delete(this.backupTempFolder, true);
                }
            }
            catch (Exception)
            {
                logMessage("Can't delete temp folder.");
            }
        }

        /// <summary>
        /// Restores the backed-up files and removes OutputDir and RepositoryPath. For web sites it
        /// also removes the GalsaZa.WebDAV.Server reference, clears the start page and refreshes
        /// the site.
        /// </summary>
        private void RollBackFinished()
        {
            logMessage("roll back files");
            this.RollbackFiles();
            DeleteFolders();
            if (!(project.Object is VsWebSite.VSWebSite))
            {
                return;
            }
            VsWebSite.VSWebSite webSiteProject = project.Object as VsWebSite.VSWebSite;
            foreach (VsWebSite.AssemblyReference reference in webSiteProject.References)
            {
                // Only references named GalsaZa.WebDAV.Server, in any letter case, are removed,
                // and only when their file still exists on disk.
                if (!reference.Name.Equals("GalsaZa.WebDAV.Server", StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }
                if (File.Exists(reference.FullPath))
                {
                    reference.Remove();
                }
            }
            // Clears the start page for web sites, since Generate may have set one when
            // OpenWebDAVFolder was on.
            project.Properties.Item("StartPage").Value = string.Empty;
            webSiteProject.Refresh();
        }

        /// <summary>
        /// Each folder is deleted recursively, and only when it exists, so a rollback before the
        /// template wrote anything does not throw here.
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
        /// Backs up Web.config, the StartUp.Auth, IdentityConfig and IdentityModels files for the
        /// current language, the project file and its .user file. Files that do not exist are
        /// skipped.
        /// </summary>
        private void CreateBackupOfChangingFiles()
        {
            CopyToBackupFile(this.GetFilePathByName("Web.config"));
            if (Params.Language == LanguageType.VisualBasic)
            {
                CopyToBackupFile(this.StartupVbAuthFilePath);
                CopyToBackupFile(this.IdentityVbConfigFilePath);
                CopyToBackupFile(this.IdentityVbModelsFilePath);
            }
            else
            {
                CopyToBackupFile(this.StartupCsAuthFilePath);
                CopyToBackupFile(this.IdentityCsConfigFilePath);
                CopyToBackupFile(this.IdentityCsModelsFilePath);
            }
            CopyToBackupFile(project.FullName);
            CopyToBackupFile(project.FullName + ".user");
        }

        /// <summary>
        /// Copies the file into the backup folder under its bare name and records the mapping from
        /// backup path to original path. Because the key is built from the name only, a second file
        /// with the same name is not copied again, and the first copy is the one restored.
        /// </summary>
        private void CopyToBackupFile(string fileName)
        {
            if (!File.Exists(fileName)) { return; }
            FileInfo info = new FileInfo(fileName);
            string backupFileName = Path.Combine(backupTempFolder, info.Name);
            if (this.backupFiles.ContainsKey(backupFileName))
            {
                return;
            }
            info.CopyTo(backupFileName, true);
            this.backupFiles.Add(backupFileName, info.FullName);
        }

        /// <summary>
        /// Copies each backup over its original, overwriting whatever generation left there. Files
        /// created by generation are not touched here; DeleteFolders handles the generated folders.
        /// </summary>
        private void RollbackFiles()
        {
            foreach (KeyValuePair<string, string> keyValue in this.backupFiles)
            {
                FileInfo info = new FileInfo(keyValue.Key);
                info.CopyTo(keyValue.Value, true);
            }
        }
        /// <summary>
        /// Remembers the user's answer to the read-only prompt: null means not yet asked, true
        /// means clear the flags, false means refuse. The prompt is shown at most once per
        /// instance.
        /// </summary>
        private Nullable<bool> overwriteReadonlyFiles = null;
        /// <summary>
        /// Files found read-only before generation. MakeFileWritable changes only files that appear
        /// here.
        /// </summary>
        private List<string> wasReadOnly = new List<string>(5);
        /// <summary>
        /// Maps each backup copy's path to the original file it came from.
        /// </summary>
        private Dictionary<string, string> backupFiles = new Dictionary<string, string>();

        /// <summary>
        /// Applies only with OWIN authentication and without Digest; in every other case it returns
        /// true at once. In that case the StartUp.Auth file for the current language is recorded if
        /// read-only, then made writable. False means the user declined.
        /// </summary>
        private bool MakeWriatableFilesForOwinAuthentication()
        {
            if (!Params.IsOwinAuthMode || Params.AuthenticationType.HasFlag(AuthenticationType.Digest))
            {
                return true;
            }
            this.FormReadOnlyList(new string[] {
                Params.Language == LanguageType.VisualBasic ? this.StartupVbAuthFilePath : this.StartupCsAuthFilePath,
            }, wasReadOnly);
            if (Params.AuthenticationType.HasFlag(AuthenticationType.Digest))
            {
                if (Params.IsWebSite)
                {
                    this.FormReadOnlyList(new string[] {
                        Params.Language == LanguageType.VisualBasic ? this.IdentityVbConfigFilePath : this.IdentityCsConfigFilePath,
                        }, wasReadOnly);
                }
                else
                {
                    this.FormReadOnlyList(new string[] {
                        Params.Language == LanguageType.VisualBasic ? this.IdentityVbConfigFilePath : this.IdentityCsConfigFilePath,
                        Params.Language == LanguageType.VisualBasic ?  this.IdentityVbModelsFilePath : this.IdentityCsModelsFilePath,
                        }, wasReadOnly);
                }
            }
            // The outcome of making StartUp.Auth writable decides whether Generate can continue.
            bool resultOfStartupAuthWritableAttempt = MakeFileWritable(Params.Language == LanguageType.VisualBasic ? this.StartupVbAuthFilePath : this.StartupCsAuthFilePath
                                                                       , wasReadOnly);
            if (!resultOfStartupAuthWritableAttempt) { return false; }
            if (!Params.AuthenticationType.HasFlag(AuthenticationType.Digest))
            {
                return true;
            }


            if (!Params.IsWebSite)
            {
                MakeFileWritable(Params.Language == LanguageType.VisualBasic ? this.IdentityVbModelsFilePath : this.IdentityCsModelsFilePath, wasReadOnly);
            }

            MakeFileWritable(Params.Language == LanguageType.VisualBasic ? this.IdentityVbConfigFilePath : this.IdentityCsConfigFilePath, wasReadOnly);
            return true;

        }

        /// <summary>
        /// Shown when the user declines to clear read-only flags, just before Generate returns
        /// false.
        /// </summary>
        private void LogCantProceedMessageBecaussFileReadonly()
        {
            logMessage("Can not proceed, the file is read-only.");
            logMessage("Press \"Close\" to exit.");
        }

        private string IdentityCsModelsFilePath
        {
            get
            {
                // Resolves to Models\IdentityModels.cs beside the project file.
                string appCodeDir = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), ModelsFolderName);
                return Path.Combine(appCodeDir, IdentityModelsCs);
            }
        }

        private string IdentityVbModelsFilePath
        {
            get
            {
                string appCodeDir = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), ModelsFolderName);
                return Path.Combine(appCodeDir, IdentityModelsVb);
            }
        }

        private string WebAppIdentityCsConfigFilePath
        {
            get
            {
                // Web application IdentityConfig lives under App_Start beside the project file.
                string appCodeDir = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), AppStartFolderName);
                return Path.Combine(appCodeDir, IdentityConfigCs);
            }
        }

        private string WebAppIdentityVbConfigFilePath
        {
            get
            {
                string appCodeDir = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), AppStartFolderName);
                return Path.Combine(appCodeDir, IdentityConfigVb);
            }
        }

        /// <summary>
        /// For web sites this resolves to App_Code\IdentityModels.cs, and both language properties
        /// use it.
        /// </summary>
        private string WebSiteIdentityConfigFilePath
        {
            get
            {
                string appCodeDir = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), AppCodeFolderName);
                return Path.Combine(appCodeDir, IdentityModelsCs);
            }
        }


        private string StartupCsAuthFilePath
        {
            get
            {
                // StartUp.Auth is looked up under App_Code for web sites and App_Start otherwise,
                // so the result changes if IsWebSite changes.
                string appCodeDir = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), Params.IsWebSite ? AppCodeFolderName : AppStartFolderName);
                return Path.Combine(appCodeDir, StartupAuthCs);
            }
        }

        private string StartupVbAuthFilePath
        {
            get
            {
                string appCodeDir = Path.Combine(Path.GetDirectoryName(project.GetFullPath()), Params.IsWebSite ? AppCodeFolderName : AppStartFolderName);
                return Path.Combine(appCodeDir, StartupAuthVb);
            }
        }

        /// <summary>
        /// Tries the C# models file first and the VB one second, and changes only the first that
        /// exists. The single-type-argument UserManager parameter becomes
        /// UserManager&lt;ApplicationUser, string&gt;, or UserManager(Of ApplicationUser, String)
        /// in VB. Text that does not match is left unchanged.
        /// </summary>
        private void MergeIdentityModelsFile()
        {
            if (File.Exists(this.IdentityCsModelsFilePath))
            {
                string identityConfig = File.ReadAllText(IdentityCsModelsFilePath);
                string result = identityConfig.Replace("(UserManager<ApplicationUser> manager)", "(UserManager<ApplicationUser, string> manager)");
                File.WriteAllText(IdentityCsModelsFilePath, result);
            }
            else if (File.Exists(this.IdentityVbModelsFilePath))
            {
                string identityConfig = File.ReadAllText(IdentityVbModelsFilePath);
                string result = identityConfig.Replace("As UserManager(Of ApplicationUser)", "As UserManager(Of ApplicationUser, String)");
                File.WriteAllText(IdentityVbModelsFilePath, result);
            }
            else
                logMessage("IdentityModels.cs wasn't found.");

        }

        private void MergeIdentityConfigFile()
        {
            // The UserManager base class is replaced with
            // ApplicationUserManagerBase<ApplicationUser, string>. An import of
            // ProjectName.DigestAuthentication is then put on the very first line. With
            // ProjectName App.WebDAVServerImpl, that line is using
            // App.WebDAVServerImpl.DigestAuthentication;.
            if (File.Exists(this.IdentityCsConfigFilePath))
            {
                string identityConfig = File.ReadAllText(IdentityCsConfigFilePath);
                string result = identityConfig.Replace(": UserManager<ApplicationUser>", ": ApplicationUserManagerBase<ApplicationUser, string>");
                string newLine = String.Format("using {0}.{1};{2}", Params.ProjectName, DigestAuthenticationString, Environment.NewLine);
                result = result.Insert(0, newLine);
                File.WriteAllText(IdentityCsConfigFilePath, result);
            }
            else if (File.Exists(this.IdentityVbConfigFilePath))
            {
                string identityConfig = File.ReadAllText(IdentityVbConfigFilePath);
                string result = identityConfig.Replace("Inherits UserManager(Of ApplicationUser)", "Inherits ApplicationUserManagerBase(Of ApplicationUser, string)");
                string newLine = String.Format("Imports {0}.{1}{2}", Params.ProjectName, DigestAuthenticationString, Environment.NewLine);
                result = result.Insert(0, newLine);
                File.WriteAllText(IdentityVbConfigFilePath, result);
            }
            else
                logMessage("IdentityConfig class wasn't found.");
        }

        /// <summary>
        /// Edits the file in memory and writes it once. It adds an import of
        /// ProjectName.nameSpaceOfSourceCode before the first Imports or using line found. It also
        /// adds the Entity Framework Identity import there if missing, and inserts codePattern
        /// before the cookie authentication call.
        /// </summary>
        private void AddAuthCodeToStartupAuthFile(string startupFilePath, string nameSpaceOfSourceCode, string codePattern)
        {
            string startUpAuthConfig = File.ReadAllText(startupFilePath);
            string modifiedContent = string.Empty;
            if (Params.Language == LanguageType.VisualBasic)
            {
                string newLine = String.Format("Imports {0}.{1}", Params.ProjectName, nameSpaceOfSourceCode);
                // The search is case-insensitive and finds the first Imports text anywhere in the
                // file. If there is none, IndexOf returns -1, Insert throws, and the exception
                // reaches Generate's rollback.
                int indexOfFirstLine = startUpAuthConfig.IndexOf("Imports ", StringComparison.InvariantCultureIgnoreCase);
                modifiedContent = startUpAuthConfig.Insert(indexOfFirstLine, newLine + Environment.NewLine);
                string entityFrameworkNamespace = "Imports Microsoft.AspNet.Identity.EntityFramework" + Environment.NewLine;
                if (modifiedContent.IndexOf(entityFrameworkNamespace, StringComparison.InvariantCultureIgnoreCase) == -1)
                {
                    // Inserted at the same index as the new import, so the Entity Framework line
                    // ends up above it.
                    modifiedContent = modifiedContent.Insert(indexOfFirstLine, entityFrameworkNamespace);
                }

            }
            else
            {
                string newLineForCs = String.Format("using {0}.{1};", Params.ProjectName, nameSpaceOfSourceCode);
                int indexOfFirtLineCs = startUpAuthConfig.IndexOf("using ", StringComparison.InvariantCultureIgnoreCase);
                modifiedContent = startUpAuthConfig.Insert(indexOfFirtLineCs, newLineForCs + Environment.NewLine);
                string entityFrameworkNamespaceCs = "using Microsoft.AspNet.Identity.EntityFramework;" + Environment.NewLine;
                if (modifiedContent.IndexOf(entityFrameworkNamespaceCs, StringComparison.InvariantCultureIgnoreCase) == -1)
                {
                    modifiedContent = modifiedContent.Insert(indexOfFirtLineCs, entityFrameworkNamespaceCs);
                }
            }
            bool shouldNewLineBeInserted;
            // GetIndexOfInsertion is given the content after the imports were added, so its index
            // fits modifiedContent.
            int positionOfInsertion = this.GetIndexOfInsertion(modifiedContent, "app.UseCookieAuthentication(", out shouldNewLineBeInserted);
            // A leading newline is added when the line above the insertion point holds code, and
            // two newlines always follow the pattern, which keeps it apart from the surrounding
            // code.
            codePattern = shouldNewLineBeInserted ? Environment.NewLine + codePattern : codePattern;
            modifiedContent = modifiedContent.Insert(positionOfInsertion, codePattern + Environment.NewLine + Environment.NewLine);
            File.WriteAllText(startupFilePath, modifiedContent);
        }

        /// <summary>
        /// Finds where to put code before the first app.UseCookieAuthentication( so that any
        /// comment block directly above the call stays with the call. For example, with lines x();,
        /// a blank line, // c and the call, the blank line is the first non-comment line above. The
        /// result is the index of // c, and the out flag is false because that line is empty.
        /// </summary>
        private int GetIndexOfInsertion(string startUpAuthConfig, string appCookieAuthenticationCode, out bool shouldNewLineBeInserted)
        {
            int indexOfCookieAuthentication = startUpAuthConfig.IndexOf(appCookieAuthenticationCode, StringComparison.InvariantCultureIgnoreCase);
            // Keeps the text up to the call name, without its opening parenthesis, so the last
            // split element is the call's own line.
            string subStartupAuthConfig = startUpAuthConfig.Remove(indexOfCookieAuthentication + appCookieAuthenticationCode.Length - 1);
            int lastPositionWhereCookiesDetected = indexOfCookieAuthentication - 1;
            string[] linesBeforAppCookieAuthenticationCode = subStartupAuthConfig.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).ToArray();
            // Starts at the line just above the call and walks upward. Lines starting with // or '
            // are treated as comments and skipped.
            for (int i = linesBeforAppCookieAuthenticationCode.Length - 2; i >= 0; i--)
            {
                string line = linesBeforAppCookieAuthenticationCode[i].Trim();
                if(line.StartsWith("//") || line.StartsWith("'")) { continue; } // if its a comment
                // A non-empty code line above means the inserted block needs a separating newline;
                // a blank line does not.
                shouldNewLineBeInserted = line.Length > 0; 
                if (i + 1 > linesBeforAppCookieAuthenticationCode.Length) { continue; }
                // The line after the stopping point is either the top comment or the call line.
                // Its first case-insensitive match in the whole text gives the insertion index.
                return startUpAuthConfig.IndexOf(linesBeforAppCookieAuthenticationCode[i + 1], StringComparison.InvariantCultureIgnoreCase);
            }
            shouldNewLineBeInserted = false;
            // Reached when every line above is a comment or the call is on the first line; the
            // index is then one character before the call.
            return lastPositionWhereCookiesDetected;
        }

        /// <summary>
        /// Collapses every expanded node under the first Solution Explorer item, except that item's
        /// own first child, and selects the first item. UI updates are suppressed while it runs.
        /// Any error is wrapped in a new exception with the original as its inner exception.
        /// </summary>
        private static void CollapseAllOpenedHierarhyItems(Project project)
        {
            try
            {
                UIHierarchy root = project.DTE.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer).Object as UIHierarchy;
                if (root.UIHierarchyItems.Count == 0) return;
                // EnvDTE collections are 1-based, so Item(1) is the first node. An empty tree, or
                // a first node with no children, ends the method without changes.
                UIHierarchyItem rootProjectHierarhyItem = root.UIHierarchyItems.Item(1);
                rootProjectHierarhyItem.DTE.SuppressUI = true;
                if (rootProjectHierarhyItem.UIHierarchyItems.Count == 0) return;
                UIHierarchyItem sampleProjectHierarhyItem = rootProjectHierarhyItem.UIHierarchyItems.Item(1);
                foreach (UIHierarchyItem projectHierarhyItem in rootProjectHierarhyItem.UIHierarchyItems)
                {
                    if (projectHierarhyItem.UIHierarchyItems.Expanded)
                    {
                        Collapse(projectHierarhyItem, sampleProjectHierarhyItem);
                    }
                }
                rootProjectHierarhyItem.Select(vsUISelectionType.vsUISelectionTypeSelect);
                rootProjectHierarhyItem.DTE.SuppressUI = false;
            }
            catch (Exception ex)
            {
                throw new Exception("Collapsing of project tree is failed", ex);
            }
        }

        /// <summary>
        /// Collapses children before their parent, recursing only into expanded nodes that have
        /// children. The node passed as the second argument keeps its expanded state, though its
        /// descendants are still collapsed.
        /// </summary>
        private static void Collapse(UIHierarchyItem item, UIHierarchyItem rootProjectHierarhyItem)
        {

            foreach (UIHierarchyItem subItem in item.UIHierarchyItems)
            {
                if (subItem.UIHierarchyItems.Expanded && subItem.UIHierarchyItems.Count > 0)
                {
                    Collapse(subItem, rootProjectHierarhyItem);
                }
            }
            if (item == rootProjectHierarhyItem)
            {
                return;
            }
            item.UIHierarchyItems.Expanded = false;
        }

        /// <summary>
        /// Appends to the shared list, so repeated calls from Generate and
        /// MakeWriatableFilesForOwinAuthentication build one list across all candidate files.
        /// </summary>
        private void FormReadOnlyList(string[] fileList, List<string> wasReadOnly)
        {
            foreach (var file in fileList)
            {
                // Files that do not exist are skipped, so they are never made writable.
                if (File.Exists(file) && (File.GetAttributes(file) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    wasReadOnly.Add(file);
            }
        }

        /// <summary>
        /// Walks up from the control's parent until a Form is found. The control itself is never
        /// returned, so it must have a Form among its ancestors.
        /// </summary>
        private Form GetParentFormOfTheControl(Control control)
        {
            Control parent = control;
            do
                parent = parent.Parent;
            while (!(parent is Form));
            return parent as Form;
        }

        /// <summary>
        /// Files not recorded as read-only are reported writable at once. Otherwise the first call
        /// asks the user once, listing every recorded file by name. A Yes answer clears the
        /// read-only bit on this file only, and later calls reuse the cached answer.
        /// </summary>
        private bool MakeFileWritable(string filePath, List<string> wasReadOnly)
        {
            if (!wasReadOnly.Contains(filePath))
            {
                return true;
            }
            if (overwriteReadonlyFiles == null)
            {
                StringBuilder files = new StringBuilder();
                foreach (string s in wasReadOnly)
                    files.AppendFormat("    \"{0}\"{1}", Path.GetFileName(s), Environment.NewLine);

                // The prompt lists every recorded file, including ones whose MakeFileWritable call
                // comes later, so one answer covers them all.
                DialogResult result = MessageBox.Show(GetParentFormOfTheControl(v),
                  "The following files are marked as read-only, but need to be modified by the wizard:" + Environment.NewLine +
                  files + "Remove the read-only flag and modify these files?", Forms.WizardForm.FormHeader,
                  MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                overwriteReadonlyFiles = (result == DialogResult.Yes);
            }
            if (overwriteReadonlyFiles == false)
                return false;


            FileAttributes attributes = File.GetAttributes(filePath);

            // Only the ReadOnly bit is cleared, and the file's other attributes stay as they were.
            File.SetAttributes(filePath, RemoveAttribute(attributes, FileAttributes.ReadOnly));
            return true;
        }

        /// <summary>
        /// Uses the open document's full path when the project item has a document, otherwise the
        /// item's first file name.
        /// </summary>
        private string GetFilePathByName(string fileName)
        {
            if (project.ProjectItems.Item(fileName).Document == null && project.ProjectItems.Item(fileName).FileCount > 0)
            {
                return project.ProjectItems.Item(fileName).FileNames[0];
            }
            return project.ProjectItems.Item(fileName).Document.FullName;
        }

        /// <summary>
        /// Read from the file and gets the authentication mode.
        /// </summary>
        /// <param name="projPath">File path for the given configuration file</param>        
        private static string ReadAuthModeFromWebConfig(string projPath)
        {
            // The lower-case name matches Web.config on Windows, where file names are not
            // case-sensitive.
            String webConfigFilePath = Path.Combine(projPath, "web.config");
            if (File.Exists(webConfigFilePath))
                return GetMode(webConfigFilePath);

            return null;
        }

        /// <summary>
        /// Gets the authentication mode.
        /// </summary>
        /// <param name="file">the configuration file</param>
        /// <returns> the authentication mode</returns>
        private static string GetMode(string file)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);

                // Reads the mode attribute of configuration/system.web/authentication, for example
                // Forms or Windows.
                System.Xml.XmlNode node = doc.DocumentElement.SelectSingleNode("/configuration/system.web/authentication");
                return (node.Attributes["mode"].InnerText); // Return Mode
            }
            catch (Exception)
            {
                // A missing element or attribute, or invalid XML, ends up here, so callers get
                // null.
                return null;
            }
        }
    }
}
