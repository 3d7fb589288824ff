using System;
using System.Linq;
using System.IO;
using System.Data.SqlClient;


namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// Parameters that configure the way project is generated.
    /// </summary>
    [Serializable]
    public class ProcessingParams
    {
        /// <summary>
        /// Constructs new <see cref="ProcessingParams"/> object.
        /// </summary>
        public ProcessingParams()
        {
            RemoveExampleComments = true;
            ConfigureMembershipProviderIfNeeded = true;
            RunAsConsole = true;
            RunAsService = true;
            // Default HTTP port for the sample; the other ports start at zero.
            SamplePort = 3335;
            TargetFramework = "4.6";
            ServiceAccount = "LocalSystem";
            ServiceName = "WebDAV Service";
            Language = LanguageType.CSharp;
            BuildType = BuildType.Wizard;
            GoogleServicePrivateKey = string.Empty;
        }

        /// <summary>
        /// Target .NET framework version for this project, example: 4.0, 3.5, etc.
        /// </summary>
        public string TargetFramework
        {
            get; set;
        }
        /// <summary>
        /// True if project is targeting .NET Core.
        /// </summary>
        public bool IsNetCore
        {
            get => Hosting == HostingEnvironment.NetCore;
        }

        /// <summary>
        /// NETCore version
        /// </summary>
        public string NetCoreVersion
        {
            get; set;
        }

        /// <summary>
        /// Version as number
        /// </summary>
        public int NetCoreVersionNum
        {
            // Only the major part is used, for example "3.1" gives 3; a non-numeric part makes
            // int.Parse throw.
            get => string.IsNullOrEmpty(NetCoreVersion) ? 0 : int.Parse(NetCoreVersion.Split('.')[0]);
        }
        /// <summary>
        /// Version of the WebDAV Ntfs nuget package to be used in the project.
        /// </summary>
        public string PackageVersionName
        {
            get; set;
        }

        /// <summary>
        /// Target .NET framework version for this nuget package.
        /// </summary>
        public string PackageTargetFramework
        {
            get { return "net451"; }
        }

        /// <summary>
        /// True is ACL support should be added to project;
        /// </summary>
        public bool ACL
        {
            get;
            set;
        }

        /// <summary>
        /// True is DASL support should be added to project;
        /// </summary>
        public bool DASL
        {
            get;
            set;
        }

        /// <summary>
        /// True if DeltaV support should be added to project;
        /// </summary>
        public bool DeltaV
        {
            get;
            set;
        }

        /// <summary>
        /// True is Class2 locking support should be added to project;
        /// </summary>
        public bool Class2
        {
            get;
            set;
        }

        /// <summary>
        /// True is Quota support should be added to project;
        /// </summary>
        public bool Quota
        {
            get;
            set;
        }

        public bool SynchronizationCollection
        {
            get;
            set;
        }

        /// <summary>
        /// Solution folder where project file should be created.
        /// </summary>
        public string SolutionPath
        {
            get;
            set;
        }

        /// <summary>
        /// True if CalDav support should be added to project;
        /// </summary>
        public bool CalDav
        {
            get;
            set;
        }

        /// <summary>
        /// True if CardDav support should be added to project;
        /// </summary>
        public bool CardDav
        {
            get;
            set;
        }

        /// <summary>
        /// True if resumable upload support should be added to project;
        /// </summary>
        public bool ResumableUpload
        {
            get;
            set;
        }

        /// <summary>
        /// True if IE upload support should be added to project;
        /// </summary>
        public bool IEUpload
        {
            get;
            set;
        }

        /// <summary>
        /// True if Microsoft Extensions support should be added to project;
        /// </summary>
        public bool MicrosoftExtensions
        {
            get;
            set;
        }

        /// <summary>
        /// What hosting to support in the project.
        /// </summary>
        public HostingEnvironment Hosting
        {
            get;
            set;
        }

        /// <summary>
        /// What storage to support.
        /// </summary>
        public StorageType Storage
        {
            get;
            set;
        }

        /// <summary>
        /// Path to a directory where Ntfs attributes that can't be stored in their native format should be stored.
        /// </summary>
        public string NtfsAttributeStoragePath
        {
            get;
            set;
        }

        /// <summary>
        /// What authentication repository is used in the project.
        /// </summary>
        public AuthenticationStorage AuthStorage
        {
            get;
            set;
        }

        /// <summary>
        /// What programming language to use when generating the project.
        /// </summary>
        public LanguageType Language
        {
            get;
            set;
        }

        /// <summary>
        /// True if WebSocket support should be added to project;
        /// </summary>
        public bool WebSockets
        {
            get;
            set;
        }
        /// <summary>
        /// True if G Suite support should be added to project;
        /// </summary>
        public bool GSuite
        {
            get;
            set;
        }

        /// <summary>
        /// Name of the project.
        /// </summary>
        public string ProjectName
        {
            get;
            set;
        }

        public string InitialProjectName
        {
            get;
            set;
        }

        public bool AddCustomGetHandler
        {
            get;
            set;
        }

        /// <summary>
        /// Full path to a directory where all files should be stored.
        /// </summary>
        public string RepositoryPath
        {
            get;
            set;
        }

        /// <summary>
        /// Domain name to be used with NTLM authentication.
        /// </summary>
        public string Domain
        {
            get;
            set;
        }

        /// <summary>
        /// Anonymous user login name.
        /// </summary>
        public string AnonymousUserLogin
        {
            get;
            set;
        }

        /// <summary>
        /// Anonymous user's password.
        /// </summary>
        public string AnonymousUserPassword
        {
            get;
            set;
        }

        /// <summary>
        /// SqlServer connection string.
        /// </summary>
        public string SqlConnectionString
        {
            get;
            set;
        }

        /// <summary>
        /// Authentication mechanisms to be used in the project.
        /// </summary>
        public AuthenticationType AuthenticationType
        {
            get;
            set;
        }

        /// <summary>
        /// Client UI demo page type.
        /// </summary>
        public ClientUIDemoPageType ClientUIDemoPageType
        {
            get;
            set;
        }

        public bool DualModeAuthentication
        {
            get;
            set;
        }

        /// If there are already some users defined for this web site, we
        /// want to avoid erasing membership settings, unless the user
        /// explicitly requests it.
        public bool ConfigureMembershipProviderIfNeeded
        {
            get;
            set;
        }

        /// <summary>
        /// Auto-Version mode.
        /// </summary>
        public AutoVersionMode AutoVersionMode { get; set; }

        /// <summary>
        /// Automatically put files under version control, when a non-compatible client uses WebDAV.
        /// </summary>
        public bool AutoPutUnderVersionControl { get; set; }

        /// <summary>
        /// Put initial set of files under version control.
        /// </summary>
        public bool EnableVersionControlOnInitialFiles { get; set; }

        /// <summary>
        /// Listener URL on which requests should be listened.
        /// </summary>
        public string ListenerPrefix { get; set; }

        /// <summary>
        /// Name of the windows service.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// The service account to run the sample with. May be one of 'LocalSystem', 'LocalService', or 'NetworkService'. Defaults to 'LocalSystem' (running the service as LocalSystem).
        /// </summary>
        public string ServiceAccount { get; set; }

        /// <summary>
        /// Create windows service host.
        /// </summary>
        public bool RunAsService { get; set; }

        /// <summary>
        /// Create standalone console host.
        /// </summary>
        public bool RunAsConsole { get; set; }

        /// <summary>
        /// License key.
        /// </summary>
        public string License { get; set; }

        /// <summary>
        /// Path to the GalsaZa.WebDav.Server.dll file.
        /// </summary>
        public string PathToGalsaZaWebDavDll { get; set; }

        /// <summary>
        /// Path to the RefactoringEssentials
        /// </summary>
        public string PathToRefactoringEssentialsDll { get; set; }

        /// <summary>
        /// HTTP port for the sample.
        /// </summary>
        public int SamplePort { get; set; }

        /// <summary>
        /// HTTPS port for the sample.
        /// </summary>
        public int SampleSslPort { get; set; }

        /// <summary>
        /// Port for the kestrel HTTP sample.
        /// </summary>
        public int SampleKestrelHttpPort { get; set; }

        /// <summary>
        /// Port for the kestrel HTTPS sample.
        /// </summary>
        public int SampleKestrelHttpsPort { get; set; }

        /// <summary>
        /// Type of build to use.
        /// </summary>
        public BuildType BuildType { get; set; }

        /// <summary>
        /// VisualStudio version.
        /// </summary>
        public string VisualStudioVersion { get; set; }

        /// <summary>
        /// True if project is a web site project.
        /// </summary>
        public bool IsWebSite { get; set; }

        /// <summary>
        /// True if need to update existing solution
        /// </summary>
        public bool IsUpdateExistingSolution { get; set; }

        /// <summary>
        /// True if solution and project are in the same folder
        /// </summary>
        public bool IsSolutionAndProjectInTheSameFolder { get; set; }

        public string BasePackagesPath
        {
            // Relative prefix to the packages folder: empty when the solution sits with the
            // project, otherwise one level up.
            get => this.IsSolutionAndProjectInTheSameFolder ? string.Empty : @"..\";
        }

        /// <summary>
        /// Sql connection string for VS 2010.
        /// </summary>
        public string SqlConnStrForVS2010
        {
            get
            {
                return @"data source=.\SQLEXPRESS;Integrated Security=SSPI;AttachDBFilename=|DataDirectory|\WebDav\DB\webdav.mdf;User Instance=true";
            }
        }

        /// <summary>
        /// Visual Studio version as number.
        /// </summary>
        public int VisualStudioVersionNumber
        {
            get
            {
                // Returns -1 when the version is missing or not numeric.
                if (string.IsNullOrEmpty(VisualStudioVersion))
                    return -1;

                try
                {
                    // Trailing zeros and then the dot are trimmed, for example "14.0" gives 14;
                    // but "10.0" trims to "1" and gives 1.
                    return int.Parse(VisualStudioVersion.TrimEnd('0').TrimEnd('.'));
                }
                catch (FormatException)
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// True if Visual Studion 2014 is used.
        /// </summary>
        public bool IsVisualStudio2014
        {
            get
            {
                return !string.IsNullOrEmpty(VisualStudioVersion) && VisualStudioVersion.Equals("14.0");
            }
        }

        /// <summary>
        /// True if Visual Studion 2013 is used.
        /// </summary>
        public bool IsVisualStudio2013
        {
            get
            {
                return !string.IsNullOrEmpty(VisualStudioVersion) && VisualStudioVersion.Equals("12.0");
            }
        }

        /// <summary>
        /// True if Visual Studion 2012 is used.
        /// </summary>
        public bool IsVisualStudio2012
        {
            get
            {
                return !string.IsNullOrEmpty(VisualStudioVersion) && VisualStudioVersion.Equals("11.0");
            }
        }

        /// <summary>
        /// True if Visual Studion 2010 is used.
        /// </summary>
        public bool IsVisualStudio2010
        {
            get
            {
                return !string.IsNullOrEmpty(VisualStudioVersion) && VisualStudioVersion.Equals("10.0");
            }
        }

        /// <summary>
        /// True if target framework is 4.5 or later.
        /// </summary>
        public bool TargetFramework45OrLater
        {
            get
            {
                // Ordinal-like string comparison, not a numeric one: "4.10" compares lower than
                // "4.5". Throws when TargetFramework is null.
                return TargetFramework.CompareTo("4.5") >= 0;
            }
        }

        /// <summary>
        /// True if target framework is 4.0 or later.
        /// </summary>
        public bool TargetFramework40OrLater
        {
            get
            {
                return TargetFramework.CompareTo("4.0") >= 0;
            }
        }

        /// <summary>
        ///  True if target framework is 4.7.1 or later.
        /// </summary>
        public bool TargetFramework471OrLater
        {
            get
            {
                return TargetFramework.CompareTo("4.7.1") >= 0;
            }
        }

        /// <summary>
        /// Remove example comments generated by template generator.
        /// </summary>
        public bool RemoveExampleComments
        {
            get;
            set;
        }

        /// <summary>
        /// Mark folders and files that start with '.' as /setbit "Hidden" (explorer front-end).
        /// </summary>
        public bool MarkMacOsFilesHidden
        {
            get;
            set;
        }

        /// <summary>
        /// True if the sample is exported as a Vsix package.
        /// </summary>
        public bool VsixImplementation { get; set; }

        /// <summary>
        /// Restrict all access within this folder.
        /// </summary>
        public string DavUrlPrefix { get; set; }

        /// <summary>
        /// Directory where project will be generated.
        /// </summary>
        public string OutputDir { get; set; }

        /// <summary>
        /// Directory where web client files are stored.
        /// </summary>
        public string WWWRootDir { get; set; }

        /// <summary>
        /// Directory where to copy 'DavDemo.dll', custom libraries, web.config etc.
        /// </summary>
        public string ProjectRootFolder { get; set; }

        /// <summary>
        /// Log file path, might be <b>null</b> if logging is turned off.
        /// </summary>
        public string LogPath { get; set; }

        /// <summary>
        /// True to add routing prefix to all non-file URLs.
        /// </summary>
        public bool AddRoutingConfig { get; set; }

        /// <summary>
        /// Path to a sample model.
        /// </summary>
        public string SampleModelPath { get; set; }
        /// <summary>
        /// Web config authentication mode (for now only in aspnetcore project).
        /// </summary>
        public string WebConfigAuthMode { get; set; }

        public bool IsOwinAuthMode
        {
            get; set;
        }

        public bool IsAzureADConnected { get; set; }

        public bool IsFormsCookiesCodeExisting { get; set; }

        /// <summary>
        /// DB name used in connection string.
        /// </summary>
        public string DBName
        {
            get
            {
                try
                {
                    SqlConnectionStringBuilder connBuilder = new SqlConnectionStringBuilder(this.SqlConnectionString);
                    // Falls back to "WebDav" when the connection string has no catalog or cannot
                    // be parsed.
                    return string.IsNullOrEmpty(connBuilder.InitialCatalog) ? "WebDav" : connBuilder.InitialCatalog;
                }
                catch (Exception)
                {
                    return "WebDav";
                }
            }
        }

        /// <summary>
        /// Path on disc to DavDemo source files.
        /// </summary>
        public string SampleDataPath
        {
            get
            {
                return Path.Combine(SampleModelPath, @"Storage");
            }
        }

        /// <summary>
        /// URL path to IIS wwwroot.
        /// </summary>
        public string WWWRootUrlPath
        {
            get
            {
                if (IsNetCore)
                    return string.Empty;
                else
                    return "/wwwroot";
            }
        }

        /// <summary>
        /// Whether to populate repository content with some initial data.
        /// </summary>
        public bool PopulateWithSampleData { get; set; }

        /// <summary>
        /// Url used in development server and IIS Express.
        /// </summary>
        public string BrowseUrl { get; set; }

        /// <summary>
        /// True to automatically open the main page.
        /// </summary>
        public bool OpenWebDAVFolder { get; set; }

        /// <summary>
        /// Program to be started.
        /// </summary>
        public string StartProgram
        {
            get;
            set;
        }

        /// <summary>
        /// Program arguments.
        /// </summary>
        public string StartArguments
        {
            get;
            set;
        }

        /// <summary>
        /// The URL's port number that the Visual Studio WebServer project type is expected to use when using Use Local IIS Web Server action.
        /// </summary>
        public int FixedDevelopmentServerPort
        {
            get;
            set;
        }

        /// <summary>
        /// Whether to generate storage.
        /// </summary>
        public bool GenerateStorage { get; set; }

        /// <summary>
        /// Project namespace, starts with character or underscore and contains only letters, digits, underscores.
        /// </summary>
        public string Namespace
        {
            get
            {
                // For example "1 My-App" becomes "_1_My_App"; dots are kept so nested namespaces
                // remain possible. Throws when ProjectName is null.
                string projectNamespace = ProjectName.Replace(" ", "_");

                if (projectNamespace.Length > 0 && char.IsDigit(projectNamespace[0]))
                {
                    projectNamespace = "_" + projectNamespace;
                }
                for (int i = 0; i < projectNamespace.Length; i++)
                {
                    if (!char.IsLetterOrDigit(projectNamespace[i]) && projectNamespace[i] != '_' && projectNamespace[i] != '.')
                        projectNamespace = projectNamespace.Replace(projectNamespace[i], '_');
                }
                return projectNamespace;
            }
        }

        /// <summary>
        /// Full mapped URL.
        /// </summary>
        public string DavLocation
        {
            get
            {
                return (BrowseUrl.TrimEnd('/') + "/" + DavUrlPrefix.TrimStart('/')).Trim('/') + "/";
            }
        }

        /// <summary>
        /// Gets root path relative to web site folder.
        /// </summary>
        public string RelativeRepositoryPath
        {
            get
            {
                // Listener hosting uses the path as stored; other hostings get it relative to the
                // project root.
                if (Hosting != HostingEnvironment.Listener)
                    return makeRelative(RepositoryPath, ProjectRootFolder);
                else
                    return RepositoryPath;
            }
        }

        /// <summary>
        /// Gets parent of the root path relative to web site folder.
        /// </summary>
        public string RelativeRepositoryParentPath
        {
            get
            {
                // A path with no slash, or one only at the start, is returned unchanged.
                if (RelativeRepositoryPath.LastIndexOf("/") <= 0)
                    return RelativeRepositoryPath;
                else
                    return GetParentPath(RelativeRepositoryPath);
            }

        }

        /// <summary>
        /// Gets Ntfs attribute store path relative to web site folder. Might be <b>null</b> if Ntfs is not supported.
        /// </summary>
        public string RelativeNtfsAttributeStoragePath
        {
            get
            {
                if (Hosting != HostingEnvironment.Listener)
                    return makeRelative(NtfsAttributeStoragePath, ProjectRootFolder);
                else
                    return NtfsAttributeStoragePath;
            }
        }

        /// <summary>
        /// Gets log file path relative to web site folder.
        /// </summary>
        public string RelativeLogPath
        {
            get
            {
                return makeRelative(LogPath, ProjectRootFolder);
            }
        }

        public bool IsStartupAuthFound
        {
            get; set;
        }

        public bool IsIdentityModelsFound
        {
            get; set;
        }

        public bool IsIdentityConfigFound
        {
            get; set;
        }
        /// <summary>
        /// Full path to the dxpcon.exe.
        /// </summary>
        public string PathToConverterExe { get; set; }

        /// <summary>
        /// Path to the Nuget.exe.
        /// </summary>
        public string PathToNugetExe { get; set; }

        /// <summary>
        /// Path to the packages folder.
        /// </summary>
        public string PackagesFolder { get; set; }

        /// <summary>
        /// ServiceAccountID from credentials json.
        /// </summary>
        public string GoogleServiceAccountID { get; set; }

        /// <summary>
        /// Private Key from credentials json.
        /// </summary>
        public string GoogleServicePrivateKey { get; set; }

        /// <summary>
        /// Private Key from credentials json to be inserted in json file.
        /// </summary>
        public string GoogleServicePrivateKeyJson
        {
            get
            {
                // Each newline becomes the two characters backslash and n, as a JSON string
                // literal needs.
                return string.Join(@"\n", GoogleServicePrivateKey.Split('\n'));
            }
        }

        /// <summary>
        /// Private Key from credentials json to be inserted in xml file.
        /// </summary>
        public string GoogleServicePrivateKeyXml
        {
            get
            {
                // Newlines become the XML character reference so the key survives inside an
                // attribute value.
                return string.Join("&#10;", GoogleServicePrivateKey.Split('\n'));
            }
        }

        private string makeRelative(string path, string rootPath)
        {
            if (!string.IsNullOrEmpty(path) && !Path.IsPathRooted(path))
            {
                path = Path.Combine(Environment.CurrentDirectory, path);
            }

            if (!string.IsNullOrEmpty(rootPath) && !Path.IsPathRooted(rootPath))
            {
                rootPath = Path.Combine(Environment.CurrentDirectory, rootPath);
            }

            // A rootPath of null makes StartsWith throw; when the path is not under the root it is
            // returned absolute.
            if (path != null && path.StartsWith(rootPath, StringComparison.InvariantCultureIgnoreCase))
            {
                // For example root "C:\p" and path "C:\p\App_Data\x" give "~/App_Data/x", without
                // "~/" for .NET Core.
                return (Hosting != HostingEnvironment.NetCore ? "~/" : string.Empty) + path.Substring(rootPath.Length).Replace("\\", "/").Trim('/', '\\');
            }
            return path;
        }
        private static string GetParentPath(string path)
        {
            bool hasTrailingChar = path.EndsWith("/");
            string parentPath = path.TrimEnd('/');
            int parentSeparatorPosition = parentPath.LastIndexOf("/");
            // When no slash is left after trimming, for example "~/", the path is returned as is.
            if (parentSeparatorPosition < 0) return path;
            parentPath = parentPath.Substring(0, parentSeparatorPosition);

            return hasTrailingChar ? parentPath : parentPath.TrimEnd('/');
        }
    }
}
