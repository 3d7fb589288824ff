using System;

namespace GalsaZa.WebDav.Server.SampleGenerator8_1_5257
{
    /// <summary>
    /// Parameters to be passed to text templates for processing.
    /// </summary>
    [Serializable()]
    public class ProcessingParams
    {
        /// <summary>
        /// Initializes new instance of parameters.
        /// </summary>
        public ProcessingParams()
        {
            // Defaults used when the wizard does not set a value.
            RemoveExampleComments = true;
            ConfigureMembershipProviderIfNeeded = true;
            RunAsConsole = true;
            RunAsService = true;
            SamplePort = 3335;
            TargetFramework = "4.5.1";
            ServiceAccount = "LocalSystem";
            ServiceName = "WebDAV Service";
            Language = LanguageType.CSharp;
            BuildType = BuildType.Wizard;
        }

        /// <summary>
        /// Target framework type to use. 4.5.1 by default. <see cref="TargetFramework45OrLater"/>
        /// </summary>
        public string TargetFramework { get; set; }

        /// <summary>
        /// NuGet version of GalsaZa.WebDAV.Server. This is specified for service project. 
        /// Service project always uses NuGet package even if user has original product package.
        /// </summary>
        public string PackageVersionName { get; set; }

        /// <summary>
        /// Gets NuGet target framework whitch corresponds to project's <see cref="TargetFramework"/>.
        /// </summary>
        public string PackageTargetFramework //see https://docs.nuget.org/consume/target-frameworks
        {
            // Fixed value no matter what TargetFramework holds.
            get
            {
                return "net451";
            }
        }

        /// <summary>
        /// True if project should have ACL property implementation.
        /// </summary>
        public bool ACL { get; set; }

        /// <summary>
        /// True if project should have DaSL property implementation.
        /// </summary>
        public bool DASL { get; set; }

        /// <summary>
        /// True if project should have DeltaV property implementation.
        /// </summary>
        public bool DeltaV { get; set; }

        /// <summary>
        /// True if project should have NotificationClass 2 implementation.
        /// </summary>
        public bool Class2 { get; set; }

        /// <summary>
        /// True if project should have Quota property implementation.
        /// </summary>
        public bool Quota { get; set; }

        /// <summary>
        /// True if project should have CalDav property implementation.
        /// </summary>
        public bool CalDav { get; set; }

        /// <summary>
        /// True if project should have CardDav property implementation.
        /// </summary>
        public bool CardDav { get; set; }

        /// <summary>
        /// True if project should have ResumableUpload support implementation.
        /// </summary>
        public bool ResumableUpload { get; set; }

        /// <summary>
        /// True if project should have IEUpload support implementation. Legacy. Use only with classic ASP.net application.
        /// </summary>
        public bool IEUpload { get; set; }

        /// <summary>
        /// True if project should have MS Office extension support.
        /// </summary>
        public bool MicrosoftExtensions { get; set; }

        /// <summary>
        /// Chosen hosting environment.
        /// </summary>
        public HostingEnvironment Hosting { get; set; }

        /// <summary>
        /// Chosen storage.
        /// </summary>
        public StorageType Storage { get; set; }

        /// <summary>
        /// Path to folder with NTFS attributes in case of synchronizing NTFS storage.
        /// </summary>
        public string NtfsAttributeStoragePath { get; set; }

        /// <summary>
        /// Chosen authentication storage.
        /// </summary>
        public AuthenticationStorage AuthStorage { get; set; }

        /// <summary>
        /// Chosen language type.
        /// </summary>
        public LanguageType Language { get; set; }

        /// <summary>
        /// True is WebSocket support should be enabled.
        /// </summary>
        public bool WebSockets { get; set; }

        /// <summary>
        /// Realm of web server. This is not a domain!
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// Deprecated.
        /// </summary>
        public string InitialProjectName { get; set; }

        /// <summary>
        /// True is custom GET handler implementation shold be added to project.
        /// </summary>
        public bool AddCustomGetHandler { get; set; }

        /// <summary>
        /// Chosen path to repository.
        /// </summary>
        public string RepositoryPath { get; set; }

        /// <summary>
        /// For LDAP authentication.
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// User name to access web server if no username and password was provided with request.
        /// </summary>
        public string AnonymousUserLogin { get; set; }

        /// <summary>
        /// The password associated with <see cref="AnonymousUserLogin"/>
        /// </summary>
        public string AnonymousUserPassword { get; set; }

        /// <summary>
        /// Connection string for SQL storage.
        /// </summary>
        public string SqlConnectionString { get; set; }

        /// <summary>
        /// Chosen authentication types separated by comma.
        /// </summary>
        public AuthenticationType AuthenticationType { get; set; }

        /// <summary>
        /// True if Wondows Authentication should be enabled as well in IIS in case of cross-platform project.
        /// </summary>
        public bool DualModeAuthentication { get; set; }

        /// <summary>
        /// True of read-only mode of membership provider should be enabled if it's not configured yet.
        /// </summary>
        public bool ConfigureMembershipProviderIfNeeded { get; set; }

        /// <summary>
        /// Chosen versoin control mode.
        /// </summary>
        public AutoVersionMode AutoVersionMode { get; set; }

        /// <summary>
        /// True to enable Auto Put Under Version Control feature.
        /// </summary>
        public bool AutoPutUnderVersionControl { get; set; }

        /// <summary>
        /// True to enable Version Control on all sample files placed on the server.
        /// </summary>
        public bool EnableVersionControlOnInitialFiles { get; set; }

        /// <summary>
        /// End point to listen incoming requests. Used for listener environment.
        /// </summary>
        public string ListenerPrefix { get; set; }

        /// <summary>
        /// Windows service name.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Account used to run the service.
        /// </summary>
        public string ServiceAccount { get; set; }

        /// <summary>
        /// True if service shold be installed as windows service.
        /// </summary>
        public bool RunAsService { get; set; }

        /// <summary>
        /// True if project should be started as console application.
        /// </summary>
        public bool RunAsConsole { get; set; }

        /// <summary>
        /// Path to license file.
        /// </summary>
        public string License { get; set; }

        /// <summary>
        /// Path to GalsaZa.WebDav.Server.dll.
        /// </summary>
        public string PathToGalsaZaWebDavDll { get; set; }

        /// <summary>
        /// Path to RefactoringEssentials.dll.
        /// </summary>
        public string PathToRefactoringEssentialsDll { get; set; }

        /// <summary>
        /// Port to run sample on. Used to substitute default sample port shown in desciptions.
        /// </summary>
        public int SamplePort { get; set; }

        /// <summary>
        /// Build type. <see cref="GalsaZa.WebDav.Server.SampleGenerator8_1_5257.BuildType"/> enum.
        /// </summary>
        public BuildType BuildType { get; set; }

        /// <summary>
        /// Visual Studio version.
        /// </summary>
        public string VisualStudioVersion { get; set; }

        /// <summary>
        /// True is IIS Express custom web site is created instead of class library project.
        /// </summary>
        public bool IsWebSite { get; set; }

        /// <summary>
        /// SQL connection string to use for Visual Studio 2010.
        /// </summary>
        public string SqlConnStrForVS2010
        {
            get
            {
                return @"data source=.\SQLEXPRESS;Integrated Security=SSPI;AttachDBFilename=|DataDirectory|\WebDav\DB\webdav.mdf;User Instance=true";
            }
        }

        /// <summary>
        /// Gets numeric value of Visual Studio. 
        /// </summary>
        public int VisualStudioVersionNumber
        {
            get
            {
                if (string.IsNullOrEmpty(VisualStudioVersion))
                    return -1;

                try
                {
                    // Removes trailing zeros and then dots, e.g. "14.0" becomes "14" and "10.0"
                    // becomes "1"; "12.10" would become "12.1" and give -1.
                    string version = VisualStudioVersion.TrimEnd('0');
                    return int.Parse(version.TrimEnd('.'));
                }
                catch (FormatException)
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// True for Visual Studio 2014.
        /// </summary>
        public bool IsVisualStudio2014
        {
            get
            {
                return !string.IsNullOrEmpty(VisualStudioVersion) && VisualStudioVersion.Equals("14.0");
            }
        }

        /// <summary>
        /// True for Visual Studio 2013.
        /// </summary>
        public bool IsVisualStudio2013
        {
            get
            {
                return !string.IsNullOrEmpty(VisualStudioVersion) && VisualStudioVersion.Equals("12.0");
            }
        }

        /// <summary>
        /// True for Visual Studio 2012.
        /// </summary>
        public bool IsVisualStudio2012
        {
            get
            {
                return !string.IsNullOrEmpty(VisualStudioVersion) && VisualStudioVersion.Equals("11.0");
            }
        }

        /// <summary>
        /// True for Visual Studio 2010.
        /// </summary>
        public bool IsVisualStudio2010
        {
            get
            {
                return !string.IsNullOrEmpty(VisualStudioVersion) && VisualStudioVersion.Equals("10.0");
            }
        }

        /// <summary>
        /// True if <see cref="TargetFramework"/> is 4.5 or later.
        /// </summary>
        public bool TargetFramework45OrLater
        {
            get
            {
                // Ordinal-style string comparison, not a numeric one: "4.10" compares lower than
                // "4.5". Throws when TargetFramework is null.
                return this.TargetFramework.CompareTo("4.5") >= 0;
            }
        }

        /// <summary>
        /// True if <see cref="TargetFramework"/> is 4.0 or later.
        /// </summary>
        public bool TargetFramework40OrLater
        {
            get
            {
                return this.TargetFramework.CompareTo("4.0") >= 0;
            }
        }

        /// <summary>
        /// True if <see cref="TargetFramework"/> is 4.7.1 or later.
        /// </summary>
        public bool TargetFramework471OrLater
        {
            get
            {
                return this.TargetFramework.CompareTo("4.7.1") >= 0;
            }
        }

        /// <summary>
        /// True if all explanation comments should be removed.
        /// </summary>
        public bool RemoveExampleComments { get; set; }

        /// <summary>
        /// Adds attribute to mark files as hidden so that Mac OS would not complain of non UTF-8 chars.
        /// </summary>
        public bool MarkMacOsFilesHidden { get; set; }

        /// <summary>
        /// True if VSIX implementation in used instead of "installed product" project type.
        /// </summary>
        public bool VsixImplementation { get; set; }

        /// <summary>
        /// Url prefix to use for CADAVER links.
        /// </summary>
        public string DavUrlPrefix { get; set; }

        /// <summary>
        /// Root output directory to store files.
        /// </summary>
        public string OutputDir { get; set; }

        /// <summary>
        /// Supportive directory.
        /// </summary>
        public string WWWRootDir { get; set; }

        /// <summary>
        /// Current directory of current proeject.
        /// </summary>
        public string ProjectRootFolder { get; set; }

        /// <summary>
        /// Path where to store sample log.
        /// </summary>
        public string LogPath { get; set; }

        /// <summary>
        /// True if dedicated class library project should be added.
        /// </summary>
        public bool AddRoutingConfig { get; set; }

        /// <summary>
        /// Path to folder with sample model data.
        /// </summary>
        public string SampleModelPath { get; set; }

        /// <summary>
        /// Auth mode from project's web.config file.
        /// </summary>
        public string WebConfigAuthMode { get; set; }

        /// <summary>
        /// True if OWIN authrentication mode is used.
        /// </summary>
        public bool IsOwinAuthMode { get; set; }

        /// <summary>
        /// True if Forms or Cookies authrenticate code is already in the project.
        /// </summary>
        public bool IsFormsCookiesCodeExisting { get; set; }

        /// <summary>
        /// Database name from <see cref="SqlConnectionString"/>
        /// </summary>
        public string DBName
        {
            get
            {
                // Falls back to "WebDav" when the connection string is empty, cannot be parsed or
                // has no Initial Catalog.
                try
                {
                    var builder = new System.Data.SqlClient.SqlConnectionStringBuilder(this.SqlConnectionString);
                    return string.IsNullOrEmpty(builder.InitialCatalog) ? "WebDav" : builder.InitialCatalog;
                }
                catch (Exception)
                {
                    return "WebDav";
                }
            }
        }

        /// <summary>
        /// Path to sample files.
        /// </summary>
        public string SampleDataPath
        {
            get
            {
                return System.IO.Path.Combine(SampleModelPath, "Storage");
            }
        }

        /// <summary>
        /// True if sample folders and files should be generated.
        /// </summary>
        public bool PopulateWithSampleData { get; set; }

        /// <summary>
        /// URL to browse.
        /// </summary>
        public string BrowseUrl { get; set; }

        /// <summary>
        /// True if WebDAV folder should be opened automatically.
        /// </summary>
        public bool OpenWebDAVFolder { get; set; }

        /// <summary>
        /// Application to run.
        /// </summary>
        public string StartProgram { get; set; }

        /// <summary>
        /// Arguments for <see cref="StartProgram"/>.
        /// </summary>
        public string StartArguments { get; set; }

        /// <summary>
        /// Fixed port to overwride IIS default development server port.
        /// </summary>
        public int FixedDevelopmentServerPort { get; set; }

        /// <summary>
        /// True if samples shold be generated automatically. Used by manual.
        /// </summary>
        public bool GenerateStorage { get; set; }

        /// <summary>
        /// Chosen namespce name.
        /// </summary>
        public string Namespace
        {
            get
            {
                // Throws when ProjectName is null. Example: "1 My-App" gives "_1_My_App".
                var ns = ProjectName.Replace(" ", "_");
                if (ns.Length > 0 && char.IsDigit(ns[0]))
                    ns = "_" + ns;
                for (int i = 0; i < ns.Length; i++)
                {
                    // Replace changes every occurrence of that character in one step, so later
                    // positions are already clean.
                    if (!(char.IsLetterOrDigit(ns[i]) || ns[i] == '_' || ns[i] == '.'))
                        ns = ns.Replace(ns[i], '_');
                }
                return ns;
            }
        }

        /// <summary>
        /// URL to dav folder.
        /// </summary>
        public string DavLocation
        {
            get
            {
                var url = BrowseUrl.TrimEnd('/');
                url = url + "/" + DavUrlPrefix.TrimStart('/'); ;
                return url.Trim('/') + "/";
            }
        }

        /// <summary>
        /// Relative path to repository.
        /// </summary>
        public string RelativeRepositoryPath
        {
            get
            {
                // The listener host keeps the path as given; other hosts get a path relative to
                // the project root.
                if (Hosting != HostingEnvironment.Listener)
                    return makeRelative(this.RepositoryPath, this.ProjectRootFolder);
                else
                    return this.RepositoryPath;
            }
        }

        /// <summary>
        /// Relative path to NTFS attribute storage.
        /// </summary>
        public string RelativeNtfsAttributeStoragePath
        {
            get
            {
                if (Hosting != HostingEnvironment.Listener)
                    return makeRelative(this.NtfsAttributeStoragePath, this.ProjectRootFolder);
                else
                    return this.NtfsAttributeStoragePath;
            }
        }

        /// <summary>
        /// Relative path to server log.
        /// </summary>
        public string RelativeLogPath
        {
            get
            {
                return makeRelative(this.LogPath, this.ProjectRootFolder);
            }
        }

        /// <summary>
        /// True if Startup.Auth.cs was found in the project.
        /// </summary>
        public bool IsStartupAuthFound { get; set; }

        /// <summary>
        /// True of IdentityModels.cs was found in the project.
        /// </summary>
        public bool IsIdentityModelsFound { get; set; }

        /// <summary>
        /// True of IdentityConfig.cs was found in the project.
        /// </summary>
        public bool IsIdentityConfigFound { get; set; }

        /// <summary>
        /// Full path to platcf.exe.
        /// </summary>
        public string PathToConverterExe { get; set; }

        /// <summary>
        /// Full path to nuget.exe
        /// </summary>
        public string PathToNugetExe { get; set; }

        /// <summary>
        /// Path to packages folder.
        /// </summary>
        public string PackagesFolder { get; set; }

        /// <summary>
        /// Gets relative path to file.
        /// </summary>
        /// <param name="path">File path.</param>
        /// <param name="rootPath">Root path.</param>
        private string makeRelative(string path, string rootPath)
        {
            // Relative inputs are first resolved against the current directory so the prefix test
            // compares full paths.
            if (!String.IsNullOrEmpty(path) && !System.IO.Path.IsPathRooted(path))
                path = System.IO.Path.Combine(Environment.CurrentDirectory, path);
            if (!String.IsNullOrEmpty(rootPath) && !System.IO.Path.IsPathRooted(rootPath))
                rootPath = System.IO.Path.Combine(Environment.CurrentDirectory, rootPath);

            // Prefix match is case insensitive; it is a plain string test, so "C:\\App2" counts as
            // under "C:\\App". A null rootPath throws here when path is not null.
            if (path != null && path.StartsWith(rootPath, StringComparison.InvariantCultureIgnoreCase))
                return (Hosting != HostingEnvironment.NetCore ? "~/" : string.Empty) + path.Substring(rootPath.Length).Replace("\\", "/").Trim('/', '\\');
            // Paths outside the root come back as absolute paths.
            return path;
        }
    }
}
