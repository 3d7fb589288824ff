using GalsaZa.WebDav.VSCode.SampleBuild.Helpers;
using GalsaZa.WebDav.VSCode.SampleGenerator;
using Microsoft.Extensions.Logging;
using System.ComponentModel.DataAnnotations;

namespace GalsaZa.WebDav.VSCode.SampleBuild
{
    /// <summary>
    /// Generates GalsaZa WebDAV Server Engine for .NET sample.
    /// </summary>
    public class GenerateSample
    {
        private readonly ILogger<GenerateSample> _logger;
        ProcessingParams processingParams = new ProcessingParams();
        public GenerateSample()
        {
            var loggerFactory = LoggerFactory.Create(builder =>
            {
                builder.AddConsole(options =>
                {
                    // "custom" must match the name given to the base constructor of
                    // LoggerCustomFormatter, or the console falls back to a built-in formatter.
                    options.FormatterName = "custom";
                })
   .AddConsoleFormatter<LoggerCustomFormatter, Microsoft.Extensions.Logging.Console.ConsoleFormatterOptions>();
            });

            _logger = loggerFactory.CreateLogger<GenerateSample>();
        }
        /// <summary>
        /// Full path to sample physical location.
        /// </summary>
        [Required]
        public string ModelDir { get; set; }

        public string CookiesModelDir { get; set; }

        /// <summary>
        /// Path to project folder.
        /// </summary>
        [Required]
        public string OutputDir
        {
            get
            {
                return processingParams.OutputDir;
            }
            set
            {
                processingParams.OutputDir = value;
            }
        }


        /// <summary>
        /// Flag that indicates whether ACL helper class is used or not.
        /// </summary>
        public bool ACL
        {
            get
            {
                return processingParams.ACL;
            }
            set
            {
                processingParams.ACL = value;
            }
        }

        /// <summary>
        /// Flag that indicates whether CalDav controllers are generated or not.
        /// </summary>
        public bool CalDav
        {
            get
            {
                return processingParams.CalDav;
            }
            set
            {
                processingParams.CalDav = value;
            }
        }

        /// <summary>
        /// Flag that indicates whether CardDav controllers are generated or not.
        /// </summary>
        public bool CardDav
        {
            get
            {
                return processingParams.CardDav;
            }
            set
            {
                processingParams.CardDav = value;
            }
        }

        /// <summary>
        /// Flag that indicates whether DeltaV sample should be generated or not.
        /// </summary>
        public bool DeltaV
        {
            get
            {
                return processingParams.DeltaV;
            }
            set
            {
                processingParams.DeltaV = value;
            }
        }

        /// <summary>
        /// Flag that indicates whether WebDAV Class 2 or Class 1 sample should be generated. 
        /// Ignored for CalDAV samples.
        /// </summary>
        public bool Class2
        {
            get
            {
                return processingParams.Class2;
            }
            set
            {
                processingParams.Class2 = value;
            }
        }

        /// <summary>
        /// Flag that indicates whether quotas support is generated or not.
        /// </summary>
        public bool Quota
        {
            get
            {
                return processingParams.Quota;
            }
            set
            {
                processingParams.Quota = value;
            }
        }

        /// <summary>
        /// Flag that indicates whether resumable upload support is generated or not
        /// </summary>
        public bool ResumableUpload
        {
            get
            {
                return processingParams.ResumableUpload;
            }
            set
            {
                processingParams.ResumableUpload = value;
            }
        }

        /// <summary>
        /// Flag that indicates whether IEUpload support is generated or not
        /// </summary>
        public bool IEUpload
        {
            get
            {
                return processingParams.IEUpload;
            }
            set
            {
                processingParams.IEUpload = value;
            }
        }


        /// <summary>
        /// Flag that indicates whether ICustomEngineServices2, etc. support is generated or not
        /// </summary>
        public bool MicrosoftExtensions
        {
            get
            {
                return processingParams.MicrosoftExtensions;
            }
            set
            {
                processingParams.MicrosoftExtensions = value;
            }
        }

        /// <summary>
        /// Flag that indicates whether DASL sample should be generated or not.
        /// </summary>
        public bool DASL
        {
            get
            {
                return processingParams.DASL;
            }
            set
            {
                processingParams.DASL = value;
            }
        }

        /// <summary>
        /// Target hosting environment. 
        /// </summary>
        public string Hosting
        {
            get
            {
                return processingParams.Hosting.ToString();
            }
            set
            {
                // Enum.Parse is case-sensitive and throws on an unknown name. This setter runs
                // while Program builds the object, before Execute's try block, so a bad value ends
                // the process.
                processingParams.Hosting = (HostingEnvironment)Enum.Parse(typeof(HostingEnvironment), value);
            }
        }
        /// <summary>
        /// Service name. 
        /// </summary>
        public string ServiceName
        {
            get
            {
                return processingParams.ServiceName;
            }
            set
            {
                processingParams.ServiceName = value;
            }
        }
        /// <summary>
        /// Storage type that will be used in generated sample.
        /// </summary>
        public string Storage
        {
            get
            {
                return processingParams.Storage.ToString();
            }
            set
            {
                processingParams.Storage = (StorageType)Enum.Parse(typeof(StorageType), value);
            }
        }

        /// <summary>
        /// Path to NTFS partition where the .ntfs_attributes virtual directory will be created. 
        /// If not set, the virtual file system will be used if available. If the virtual file
        /// system is not available, the .ntfs_attributes directory will be created in the 
        /// WebDAV repository directory.
        /// </summary>
        public string NtfsAttributeStoragePath
        {
            get
            {
                return processingParams.NtfsAttributeStoragePath;
            }
            set
            {
                processingParams.NtfsAttributeStoragePath = value;
            }
        }

        /// <summary>
        /// Authentication Stores that can be used in generated sample
        /// </summary>
        public string AuthStorage
        {
            get
            {
                return processingParams.AuthStorage.ToString();
            }
            set
            {
                processingParams.AuthStorage = (AuthenticationStorage)Enum.Parse(typeof(AuthenticationStorage), value);
            }
        }

        /// <summary>
        /// A namespace for generated classes.
        /// </summary>
        [Required]
        public string ProjectName
        {
            get
            {
                return processingParams.ProjectName;
            }
            set
            {
                processingParams.ProjectName = value;
            }
        }

        /// <summary>
        /// Flag that indicates whether sample with custom GET handler should be generated or not.
        /// </summary>
        public bool AddCustomGetHandler
        {
            get
            {
                return processingParams.AddCustomGetHandler;
            }
            set
            {
                processingParams.AddCustomGetHandler = value;
            }
        }

        /// <summary>
        /// Path to the WebDAV repository.
        /// </summary>
        public string RepositoryPath
        {
            get
            {
                return processingParams.RepositoryPath;
            }
            set
            {
                processingParams.RepositoryPath = value;
            }
        }

        public string Domain
        {
            get
            {
                return processingParams.Domain;
            }
            set
            {
                processingParams.Domain = value;
            }
        }

        public string AnonymousUserLogin
        {
            get
            {
                return processingParams.AnonymousUserLogin;
            }
            set
            {
                processingParams.AnonymousUserLogin = value;
            }
        }

        public string AnonymousUserPassword
        {
            get
            {
                return processingParams.AnonymousUserPassword;
            }
            set
            {
                processingParams.AnonymousUserPassword = value;
            }
        }

        /// <summary>
        /// SQL Connection String
        /// </summary>
        public string SqlConnectionString
        {
            get
            {
                return processingParams.SqlConnectionString;
            }
            set
            {
                processingParams.SqlConnectionString = value;
            }
        }

        /// <summary>
        /// Authentication types that are supported by the User.Login method.
        /// </summary>
        public string AuthenticationType
        {
            get
            {
                return processingParams.AuthenticationType.ToString();
            }
            set
            {
                processingParams.AuthenticationType = (AuthenticationType)Enum.Parse(typeof(AuthenticationType), value);
            }
        }

        /// <summary>
        /// Mode in which AutoVersion will work
        /// </summary>
        public string AutoVersionMode
        {
            get
            {
                return processingParams.AutoVersionMode.ToString();
            }
            set
            {
                processingParams.AutoVersionMode = (AutoVersionMode)Enum.Parse(typeof(AutoVersionMode), value);
            }
        }
        /// <summary>
        /// Indicates should file be put under version control automatically or should it be manually checked out
        /// </summary>
        public bool AutoPutUnderVersionControl
        {
            get
            {
                return processingParams.AutoPutUnderVersionControl;
            }
            set
            {
                processingParams.AutoPutUnderVersionControl = value;
            }
        }
        /// <summary>
        /// Determines if we need to put files under version control during creation
        /// </summary>
        public bool EnableVersionControlOnInitialFiles
        {
            get
            {
                return processingParams.EnableVersionControlOnInitialFiles;
            }
            set
            {
                processingParams.EnableVersionControlOnInitialFiles = value;
            }
        }

        /// <summary>
        /// Valid HTTP Listener URL. This web site uses auto-detected base HTTP/S URL, if empty.
        /// </summary>
        public string ListenerPrefix
        {
            get
            {
                return processingParams.ListenerPrefix;
            }
            set
            {
                processingParams.ListenerPrefix = value;
            }
        }
        /// <summary>
        /// License key.
        /// </summary>
        public string License
        {
            get
            {
                return processingParams.License;
            }
            set
            {
                processingParams.License = value;
            }
        }


        /// <summary>
        /// Absolute path to folder where Visual Studio project should be created.
        /// </summary>
        [Required]
        public string ProjectRootFolder
        {
            get
            {
                return processingParams.ProjectRootFolder;
            }
            set
            {
                processingParams.ProjectRootFolder = value;
            }
        }
        /// <summary>
        /// Flag that indicates whether code examples should be generated as comments.
        /// </summary>
        public bool RemoveExampleComments
        {
            get
            {
                return processingParams.RemoveExampleComments;
            }
            set
            {
                processingParams.RemoveExampleComments = value;
            }
        }


        /// <summary>
        /// Flag that indicates whether storage with custom properties should be generated or not.
        /// </summary>
        public bool GenerateStorage
        {
            get
            {
                return processingParams.GenerateStorage;
            }
            set
            {
                processingParams.GenerateStorage = value;
            }
        }
        /// <summary>
        /// Flag that indicates whether example database should be generated or not.
        /// </summary>
        public bool PopulateWithSampleData
        {
            get
            {
                return processingParams.PopulateWithSampleData;
            }
            set
            {
                processingParams.PopulateWithSampleData = value;
            }
        }
        /// <summary>
        /// Path to log folder
        /// </summary>
        public string LogPath
        {
            get
            {
                return processingParams.LogPath;
            }
            set
            {
                processingParams.LogPath = value;
            }
        }


        /// <summary>
        /// Sample HTTP Port.
        /// </summary>
        [Required]
        public string SamplePort
        {
            get
            {
                return processingParams.SamplePort.ToString();
            }
            set
            {
                // Convert.ToInt32 returns 0 for null and throws on non-numeric text.
                processingParams.SamplePort = Convert.ToInt32(value);
            }
        }
        /// <summary>
        /// Sample HTTPS Port.
        /// </summary>
        public string SampleSslPort
        {
            get
            {
                return processingParams.SampleSslPort.ToString();
            }
            set
            {
                processingParams.SampleSslPort = Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Visual Studio version, ex. 14.0, 12.0. Used to define MSBuild path.
        /// </summary>
        public string VisualStudioVersion
        {
            get
            {
                return processingParams.VisualStudioVersion;
            }
            set
            {
                processingParams.VisualStudioVersion = value;
            }
        }


        /// <summary>
        /// .NET Target Framework version,. ex 4.0, 4.5.
        /// </summary>
        public string TargetFramework
        {
            get
            {
                return processingParams.TargetFramework;
            }
            set
            {
                processingParams.TargetFramework = value;
            }
        }

        /// <summary>
        /// Server Engine Version Number, e.g 13.0.0000.1940.
        /// </summary>
        [Required]
        public string PackageVersionName
        {
            get
            {
                return processingParams.PackageVersionName;
            }
            set
            {
                processingParams.PackageVersionName = value;
            }
        }

        /// <summary>
        /// Sample Language
        /// </summary>
        public string Language
        {
            get
            {
                return processingParams.Language.ToString();
            }
            set
            {
                processingParams.Language = (LanguageType)Enum.Parse(typeof(LanguageType), value);
            }
        }

        /// <summary>
        /// Path to T4 converter executable that should be used if sample generation is performed on TeamCity.
        /// </summary>
        public string PathToConverterExe
        {
            get
            {
                return processingParams.PathToConverterExe;
            }
            set
            {
                processingParams.PathToConverterExe = value;
            }
        }

        /// <summary>
        /// Path to nuget.exe, e.g. C:\TC\nuget.exe
        /// </summary>
        public string PathToNugetExe
        {
            get
            {
                return processingParams.PathToNugetExe;
            }
            set
            {
                processingParams.PathToNugetExe = value;
            }
        }

        /// <summary>
        /// Full path to folder where nuget packages should be downloaded
        /// </summary>
        public string PackagesFolder
        {
            get
            {
                return processingParams.PackagesFolder;
            }
            set
            {
                processingParams.PackagesFolder = value;
            }
        }


        /// <summary>
        /// Flag that indicates whether WebSockets Notification sample should be generated or not.
        /// </summary>
        public bool WebSockets
        {
            get
            {
                return processingParams.WebSockets;
            }
            set
            {
                processingParams.WebSockets = value;
            }
        }
        public bool SynchronizationCollection
        {
            get
            {
                return processingParams.SynchronizationCollection;
            }
            set
            {
                processingParams.SynchronizationCollection = value;
            }
        }
        public bool GSuite
        {
            get
            {
                return processingParams.GSuite;
            }
            set
            {
                processingParams.GSuite = value;
            }
        }
        public string ClientUIDemoPageType
        {
            get
            {
                return processingParams.ClientUIDemoPageType.ToString();
            }
            set
            {
                processingParams.ClientUIDemoPageType = (ClientUIDemoPageType)Enum.Parse(typeof(ClientUIDemoPageType), value);
            }
        }

        /// <summary>
        /// Generates samples
        /// </summary>
        public bool Execute()
        {
            try
            {
                TemplateProcessor processor = new TemplateProcessor();
                processor.OnMessage += processor_OnMessage;


                processingParams.SampleModelPath = ModelDir;
                processingParams.BuildType = BuildType.Wizard;
                // Both ports are overwritten here, so any SamplePort or SampleSslPort value set
                // through the properties never reaches the templates.
                processingParams.SamplePort = TCPPortHelper.GetFreeTcpPort(processingParams, 80);
                processingParams.SampleSslPort = TCPPortHelper.GetFreeTcpPort(processingParams, 443);

                // The Kestrel HTTP port is redrawn until it differs from SamplePort.
                // GetFreeTcpPort only avoids ports already listening, so two calls can return the
                // same free port.
                do
                {
                    processingParams.SampleKestrelHttpPort = TCPPortHelper.GetFreeTcpPort(processingParams, 80);
                }
                while (processingParams.SampleKestrelHttpPort == processingParams.SamplePort);


                // The same check for HTTPS keeps the Kestrel HTTPS port apart from SampleSslPort.
                // In the 443 range there are only 89 candidates, so a repeat is quite likely.
                do
                {
                    processingParams.SampleKestrelHttpsPort = TCPPortHelper.GetFreeTcpPort(processingParams, 443);
                }
                while (processingParams.SampleKestrelHttpsPort == processingParams.SampleSslPort);

                // Only .NET Core hosting (built for .NET 8) sets these versions. For any other
                // hosting value, VisualStudioVersion keeps whatever the caller gave, and
                // NetCoreVersion is left as it is.
                if (processingParams.Hosting == HostingEnvironment.NetCore)
                {
                    processingParams.NetCoreVersion = "8.0";
                    processingParams.VisualStudioVersion = "17.0";
                }

                if (processingParams.CalDav || processingParams.CardDav)
                {
                    processingParams.BuildType = BuildType.Wizard;
                }

                // Cookie sign-in runs the templates twice. The cookies model builds the host
                // project in OutputDir, then the WebDAV model is generated into a WebDAVServerImpl
                // subfolder. Any other sign-in type, or an empty CookiesModelDir, takes the single
                // pass below.
                if (processingParams.AuthenticationType == GalsaZa.WebDav.VSCode.SampleGenerator.AuthenticationType.Cookies && !string.IsNullOrEmpty(CookiesModelDir))
                {
                    processingParams.SampleModelPath = CookiesModelDir;
                    // Sample data is turned off for the host pass and turned back on for the
                    // WebDAV pass below, so the data is produced only once, inside the WebDAV
                    // part.
                    processingParams.PopulateWithSampleData = false;
                    processor.ProcessTemplate(processingParams);

                    // This is cleared before the second pass so that FilesGenerated lists only the
                    // WebDAV part's files, not those of both passes.
                    processor.FilesGenerated.Clear();
                    processingParams.SampleModelPath = ModelDir;
                    processingParams.DavUrlPrefix = "DAV";
                    processingParams.BrowseUrl = "http://localhost:" + processingParams.SamplePort;
                    // OutputDir now points at the subfolder. Every path built later in this branch
                    // that uses OutputDir refers to WebDAVServerImpl, not to the project root.
                    processingParams.OutputDir = Path.Combine(processingParams.OutputDir, "WebDAVServerImpl");

                    // Chained assignment sets all five flags to true at once for the WebDAV pass.
                    processingParams.IEUpload = processingParams.VsixImplementation = processingParams.PopulateWithSampleData = processingParams.IsIdentityConfigFound = processingParams.IsStartupAuthFound = true;
                    processor.ProcessTemplate(processingParams);

                    // The WebDAV settings file moves up to the project root, where the host
                    // project sits. File.Move throws if the root already has this file, and the
                    // catch below then turns that into a false result.
                    File.Move(Path.Combine(processingParams.OutputDir, "appsettings.webdav.json"), Path.Combine(processingParams.ProjectRootFolder, "appsettings.webdav.json"));
                    // The inner project's own entry files and settings are deleted, so the host
                    // project from the first pass is the only startup and configuration in the
                    // merged project.
                    File.Delete(Path.Combine(processingParams.OutputDir, "appsettings.json"));
                    File.Delete(Path.Combine(processingParams.OutputDir, "Startup.cs"));
                    File.Delete(Path.Combine(processingParams.OutputDir, "Program.cs"));
                    var csproj = Path.Combine(processingParams.ProjectRootFolder, processingParams.ProjectName + ".csproj");
                    // The cookies model's project file becomes the single project file. File.Copy
                    // without overwrite throws if a csproj with this name already exists in the
                    // root.
                    File.Copy(Path.Combine(CookiesModelDir, "GalsaZa.WebDav.Server.NetCoreCookiesSampleModel.csproj"), csproj);
                    // The placeholder in the copied project file is replaced with the engine
                    // package version.
                    File.WriteAllText(csproj, File.ReadAllText(csproj).Replace("#PackageVersionName#", processingParams.PackageVersionName));
                    var path = Path.Combine(processingParams.OutputDir, "DavEngineMiddleware.cs");
                    // The middleware's IConfigurationRoot is swapped for IConfiguration,
                    // presumably the type the host project supplies. This is a plain text replace,
                    // so every occurrence in the file changes.
                    File.WriteAllText(path, File.ReadAllText(path).Replace("IConfigurationRoot", "IConfiguration"));
                }
                else
                    processor.ProcessTemplate(processingParams);

                return true;
            }
            catch (Exception ex)
            {
                // Every failure, including the file moves, copies and deletes above, is logged and
                // reported as false rather than thrown. Program turns false into exit code 1.
                _logger.LogError(ex.Message + " \n " + ex.StackTrace);
                return false;
            }
        }

        private void processor_OnMessage(string obj)
        {
            _logger.LogInformation(obj);
        }
    }
}
