using System;
using System.Data.SqlClient;
using System.IO;

namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Params to generate WebDAV project and configure IIS server.
    /// </summary>
    [Serializable]
    public class ProcessingParams
    {
        public string TargetFramework { get; set; }

        public bool IsNetCore => Hosting == HostingEnvironment.NetCore;

        /// <summary>
        /// Full .NET Core version specified in .csproj, for example 3.1.100.
        /// </summary>
        public string NetCoreVersion { get; set; }

        public int NetCoreVersionNum
        {
            get
            {
                // Takes the major part, for example "3.1.100" gives 3; a non-numeric first part
                // makes int.Parse throw.
                return !string.IsNullOrEmpty(NetCoreVersion) ? int.Parse(NetCoreVersion.Split('.')[0]) : 0;
            }
        }

        public string PackageVersionName { get; set; }

        /// <summary>
        /// Target Framework Moniker http://docs.nuget.org/docs/schema/target-frameworks for copying Nuget Package. 
        /// </summary>
        public string PackageTargetFramework => "net451";

        /// <summary>
        /// If ACL support is to be generated.
        /// </summary>
        public bool ACL { get; set; }

        /// <summary>
        /// If DASL support is to be generated.
        /// </summary>
        public bool DASL { get; set; }

        /// <summary>
        /// If DeltaV support is to be generated.
        /// </summary>
        public bool DeltaV { get; set; }

        /// <summary>
        /// If WebDAV Class2 support is generated.
        /// </summary>
        public bool Class2 { get; set; }

        /// <summary>
        /// If Quota support is to be generated.
        /// </summary>
        public bool Quota { get; set; }

        /// <summary>
        /// If Synchronization Collection support is to be generated.
        /// </summary>
        public bool SynchronizationCollection { get; set; }

        /// <summary>
        /// Solution to create or update.
        /// </summary>
        public string SolutionPath { get; set; }

        /// <summary>
        /// If Calendar Access (CalDAV) support is to be generated.
        /// </summary>
        public bool CalDav { get; set; }

        /// <summary>
        /// If CardDAV support is to be generated.
        /// </summary>
        public bool CardDav { get; set; }

        /// <summary>
        /// If Resumable upload support is to be generated.
        /// </summary>
        public bool ResumableUpload { get; set; }

        /// <summary>
        /// If IE Upload support support is to be generated.
        /// </summary>
        public bool IEUpload { get; set; }

        /// <summary>
        /// If Microsot WebDAV extensions are to be generated.
        /// </summary>
        public bool MicrosoftExtensions { get; set; }

        /// <summary>
        /// Application Host environment. IIS or Standalone Listener.
        /// </summary>
        public HostingEnvironment Hosting { get; set; }

        /// <summary>
        /// Storage files or SQL Server.
        /// </summary>
        public StorageType Storage { get; set; }
        public string NtfsAttributeStoragePath { get; set; }

        /// <summary>
        /// Gets or sets storage for authentication information. SQL Server or Active Directory.
        /// </summary>
        public AuthenticationStorage AuthStorage { get; set; }

        /// <summary>
        /// Project language.C# or VB.
        /// </summary>
        public LanguageType Language { get; set; }

        public bool WebSockets { get; set; }

        public bool GSuite { get; set; }

        /// <summary>
        /// Project name.
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// Initial project name.
        /// </summary>
        public string InitialProjectName { get; set; }

        /// <summary>
        /// If a custom GET handler is to be added.
        /// </summary>
        public bool AddCustomGetHandler { get; set; }

        /// <summary>
        /// Path to web site root.
        /// </summary>
        public string RepositoryPath { get; set; }

        /// <summary>
        /// User default domain.
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// Unauthenticated user login for Anonumous authentication.
        /// </summary>
        public string AnonymousUserLogin { get; set; }

        /// <summary>
        /// Unauthenticated user password for Anonumous authentication.
        /// </summary>
        public string AnonymousUserPassword { get; set; }

        /// <summary>
        /// SQL Server connection string.
        /// </summary>
        public string SqlConnectionString { get; set; }

        /// <summary>
        /// Authentication(s) to use within web site (like Basic, Digest, Forms...)
        /// </summary>
        public AuthenticationType AuthenticationType { get; set; }
        public ClientUIDemoPageType ClientUIDemoPageType { get; set; }

        /// <summary>
        /// If to enable basic authentication during development and Windows integrated authentication in production.
        /// </summary>
        public bool DualModeAuthentication { get; set; }

        /// <summary>
        /// If we should generate ASP.NET Membership provider.
        /// </summary>
        public bool ConfigureMembershipProviderIfNeeded { get; set; }

        /// <summary>
        /// Auto-Version (DeltaV) mode.
        /// </summary>
        public AutoVersionMode AutoVersionMode { get; set; }

        /// <summary>
        /// Automatically put all files and folders in this folder (and sub-folders) under version control.
        /// </summary>
        public bool AutoPutUnderVersionControl { get; set; }

        /// <summary>
        /// Enable version control on initial files.
        /// </summary>
        public bool EnableVersionControlOnInitialFiles { get; set; }

        /// <summary>
        /// Listener prefix should contain protocol scheme, host name, port and trailing slash, for example http://localhost:3333/
        /// </summary>
        public string ListenerPrefix { get; set; }

        /// <summary>
        /// Windows service name.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Windows service account.
        /// </summary>
        public string ServiceAccount { get; set; }

        /// <summary>
        /// Generate Windows service executable.
        /// </summary>
        public bool RunAsService { get; set; }

        /// <summary>
        /// Generate console executable.
        /// </summary>
        public bool RunAsConsole { get; set; }

        /// <summary>
        /// License to be inserted into the generated web.config.
        /// </summary>
        public string License { get; set; }

        public string PathToGalsaZaWebDavDll
        {
            get; set; }

        public string PathToRefactoringEssentialsDll
        {
            get; set; }

        public int SamplePort { get; set; }

        public int SampleSslPort { get; set; }

        public int SampleKestrelHttpPort { get; set; }

        public int SampleKestrelHttpsPort { get; set; }

        /// <summary>
        /// Build Type: Wizard or Test
        /// </summary>
        public BuildType BuildType { get; set; }

        /// <summary>
        /// Visual Studio version. Example: 14.0
        /// </summary>
        public string VisualStudioVersion { get; set;} = null!;

        public bool IsWebSite { get; set; }

        public bool IsUpdateExistingSolution { get; set; }

        public bool IsSolutionAndProjectInTheSameFolder { get; set; }

        public string BasePackagesPath
        {
            get
            {
                // Packages sit one folder above the project when the solution is elsewhere, for
                // example "..\" on Windows.
                return IsSolutionAndProjectInTheSameFolder ? string.Empty : $"..{System.IO.Path.DirectorySeparatorChar}";
            }
        }

        public string SqlConnStrForVS2010
        {
            get
            {
                return @"data source=.\SQLEXPRESS;Integrated Security=SSPI;AttachDBFilename=|DataDirectory|\WebDav\DB\webdav.mdf;User Instance=true";
            }
        }

        public int VisualStudioVersionNumber
        {
            get
            {
                if (string.IsNullOrEmpty(VisualStudioVersion))
                {
                    return -1;
                }
                try
                {
                    // Strips trailing zeros and then the dot, so "14.0" gives 14 and "10.0" gives
                    // 1, because TrimEnd also removes the 0 of 10.
                    return int.Parse(VisualStudioVersion.TrimEnd('0').TrimEnd('.'));
                }
                catch (FormatException)
                {
                    return -1;
                }
            }
        }

        public bool IsVisualStudio2014
        {
            get
            {
                return !string.IsNullOrEmpty(VisualStudioVersion) && VisualStudioVersion == "14.0";
            }
        }

        public bool IsVisualStudio2013
        {
            get
            {
                return !string.IsNullOrEmpty(VisualStudioVersion) && VisualStudioVersion == "12.0";
            }
        }

        public bool IsVisualStudio2012
        {
            get
            {
                return !string.IsNullOrEmpty(VisualStudioVersion) && VisualStudioVersion == "11.0";
            }
        }

        public bool IsVisualStudio2010
        {
            get
            {
                return !string.IsNullOrEmpty(VisualStudioVersion) && VisualStudioVersion == "10.0";
            }
        }

        public bool TargetFramework45OrLater
        {
            get
            {
                // An ordinal-like string comparison, not a version comparison: "4.10" sorts before
                // "4.5". Throws if TargetFramework is null.
                return TargetFramework.CompareTo("4.5") >= 0;
            }
        }

        public bool TargetFramework40OrLater
        {
            get
            {
                return TargetFramework.CompareTo("4.0") >= 0;
            }
        }

        public bool TargetFramework471OrLater
        {
            get
            {
                // "4.7" compares less than "4.7.1" because it is a prefix, so it gives false.
                return TargetFramework.CompareTo("4.7.1") >= 0;
            }
        }

        public bool RemoveExampleComments { get; set; }
        public bool MarkMacOsFilesHidden { get; set; }

        public bool VsixImplementation { get; set; }
        public string DavUrlPrefix { get; set; }
        public string OutputDir { get; set; }
        public string WWWRootDir { get; set; }
        public string ProjectRootFolder { get; set; } = null!;

        public string LogPath { get; set; }

        public bool AddRoutingConfig { get; set; }
        public string SampleModelPath { get; set; } = null!;
        public string WebConfigAuthMode { get; set; }
        public bool IsOwinAuthMode { get; set; }
        public bool IsAzureADConnected { get; set; }
        public bool IsFormsCookiesCodeExisting { get; set; }

        public string DBName
        {
            get
            {
                try
                {
                    SqlConnectionStringBuilder cnt = new SqlConnectionStringBuilder(SqlConnectionString);
                    // With no Initial Catalog, or a connection string that cannot be parsed, the
                    // name falls back to "WebDav".
                    return string.IsNullOrEmpty(cnt.InitialCatalog) ? "WebDav" : cnt.InitialCatalog;
                }
                catch (Exception)
                {
                    return "WebDav";
                }
            }
        }

        public string SampleDataPath
        {
            get
            { 
                return Path.Combine(SampleModelPath, "Storage");
            }
        }

        public string WWWRootUrlPath
        {
            get
            { 
                return IsNetCore ? string.Empty : "/wwwroot";
            }
        }

        public bool PopulateWithSampleData { get; set; }
        public string BrowseUrl { get; set; }
        public bool OpenWebDAVFolder { get; set; }
        public string StartProgram { get; set; }
        public string StartArguments { get; set; }
        public int FixedDevelopmentServerPort { get; set; }
        public bool GenerateStorage { get; set; }

        // Just a namespace
        public string Namespace
        {
            get
            {
                // Converting project name to namespace.
                string clsNamesp = ProjectName.Replace(" ", "_");
                if (clsNamesp.Length > 0 && char.IsDigit(clsNamesp[0]))
                {
                    // An identifier cannot start with a digit, so "1Site" becomes "_1Site".
                    clsNamesp = "_" + clsNamesp;
                }
                for (int i = 0; i < clsNamesp.Length; i++)
                {
                    if (!char.IsLetterOrDigit(clsNamesp[i]) && clsNamesp[i] != '_' && clsNamesp[i] != '.')
                    {
                        // Replaces every copy of the bad character at once, for example "a-b-c"
                        // gives "a_b_c"; dots are kept as namespace separators.
                        clsNamesp = clsNamesp.Replace(clsNamesp[i], '_');
                    }
                }
                return clsNamesp;
            }
        }

        public string DavLocation
        {
            get
            {
                return (this.BrowseUrl.TrimEnd('/') + "/" + this.DavUrlPrefix.TrimStart('/')).Trim('/') + "/";
            }
        }

        public string RelativeRepositoryPath
        {
            get
            {
                // Do not convert the path for the Standalone Listener project.
                return Hosting == HostingEnvironment.Listener ? RepositoryPath : this.makeRelative(RepositoryPath, ProjectRootFolder);
            }
        }
        public string RelativeRepositoryParentPath
        {
            get
            {
                // With no slash past the first character the path is returned as is; otherwise the
                // last segment is dropped.
                return RelativeRepositoryPath.LastIndexOf("/") <= 0 ? RelativeRepositoryPath : GetParentPath(RelativeRepositoryPath);
            }
        }

        public string RelativeNtfsAttributeStoragePath
        {
            get 
            {
                return Hosting == HostingEnvironment.Listener ? NtfsAttributeStoragePath : this.makeRelative(NtfsAttributeStoragePath, ProjectRootFolder);
            }
        }

        public string RelativeLogPath => this.makeRelative(LogPath, ProjectRootFolder);

        public bool IsStartupAuthFound { get; set; }
        public bool IsIdentityModelsFound { get; set; }
        public bool IsIdentityConfigFound { get; set; }
        public string PathToConverterExe { get; set; }
        public string PathToNugetExe { get; set; }
        public string PackagesFolder { get; set; }

        public ProcessingParams()
        {
            this.RemoveExampleComments = true;
            this.ConfigureMembershipProviderIfNeeded = true;
            this.RunAsConsole = true;
            this.RunAsService = true;
            this.SamplePort = 3335;
            this.TargetFramework = "4.5.1";
            this.ServiceAccount = "LocalSystem";
            this.ServiceName = "WebDAV Service";
            this.Language = LanguageType.CSharp;
            this.BuildType = BuildType.Wizard;
            this.GoogleServicePrivateKey = string.Empty;
        }

        public string GoogleServiceAccountID { get; set; }

        public string GoogleServicePrivateKey { get; set; }

        public string GoogleServicePrivateKeyJson 
        { 
            get 
            { 
                // Turns each newline into the two characters backslash and n so the key fits
                // inside a JSON string.
                return string.Join("\\n", GoogleServicePrivateKey.Split('\n'));            
            } 
        }

        public string GoogleServicePrivateKeyXml
        {
            get
            {
                // Turns each newline into an XML character reference so the key survives inside an
                // attribute value.
                return string.Join("&#10;", GoogleServicePrivateKey.Split('\n'));
            }
        }

        /// <summary>
        /// Makes path relative to other path.
        /// </summary>
        /// <param name="path">Path to be converted.</param>
        /// <param name="rootPath">Path to convert relative to.</param>
        /// <returns>Relative path.</returns>
        private string makeRelative(string path, string rootPath)
        {
            if (!string.IsNullOrEmpty(path) && !Path.IsPathRooted(path))
            {
                // Relative paths are resolved against the current directory so they can be
                // compared with a rooted root path.
                path = Path.Combine(Environment.CurrentDirectory, path);
            }

            if (!string.IsNullOrEmpty(rootPath) && !Path.IsPathRooted(rootPath))
            {
                rootPath = Path.Combine(Environment.CurrentDirectory, rootPath);
            }
            
            // Case-insensitive prefix test; a path outside the root is returned absolute. Throws
            // if path is set and rootPath is null or empty.
            if (path != null && path.StartsWith(rootPath, StringComparison.InvariantCultureIgnoreCase))
            {
                // Non-.NET Core projects get an application-relative "~/" prefix; for example root
                // C:\p and path C:\p\Storage give "~/Storage".
                return (this.Hosting != HostingEnvironment.NetCore ? "~/" : string.Empty) 
                    + path.Substring(rootPath.Length).Replace("\\", "/").Trim('/', '\\');
            }
            return path;
        }
        
        private static string GetParentPath(string path)
        {
            bool lastSlach = path.EndsWith("/");
            string trimmedSlash = path.TrimEnd('/');

            int LastSlashIndex = trimmedSlash.LastIndexOf("/");
            // When the trimmed path has no slash, for example "~/", the path is returned as is.
            if (LastSlashIndex < 0) return path;
            trimmedSlash = trimmedSlash.Substring(0, LastSlashIndex);

            // Keeps the input's trailing slash style, for example "~/a/b/" gives "~/a/" and
            // "~/a/b" gives "~/a".
            return lastSlach ? trimmedSlash : trimmedSlash.TrimEnd('/');
        }
    }
}
