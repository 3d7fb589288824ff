/*
 * Builds a new WebDAV server project from templates and adds it to the open Visual Studio solution
 * through the DTE automation object. The constructor fills the inherited Params with tool paths, a
 * connection string and feature flags chosen by hosting, language and CalDAV mode. Generate then
 * runs TemplateProcessor on those Params, may fetch client scripts with npm, creates a solution if
 * it has no projects, patches the generated project file and adds it. If DTE rejects the project,
 * the solution is saved and the project entry is spliced into the .sln text directly. Progress
 * messages go to the StepFinal view through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

using EnvDTE;
using GalsaZa.WebDav.Server.SampleGenerator;

using System.Xml;
using System.Linq;
using GalsaZa.WebDAV.Server.Wizard.Forms;

namespace GalsaZa.WebDAV.Server.Wizard.Generator
{
    /// <summary>
    /// New project generator
    /// </summary>
    public class NewProjectGenerator : GeneratorBase
    {
        private readonly DTE dte;
        /// <summary>
        /// When null or empty, the project folder itself holds the solution and the .sln name is
        /// derived from the project name (see oneFolderHigher and GetSolutionFileName).
        /// </summary>
        private readonly string solutionName;

        /// <summary>
        /// Assigned only in Generate when a view is passed; StepForward and RollBackStep
        /// dereference it.
        /// </summary>
        private StepFinal v;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public NewProjectGenerator(DTE dte, string projectName, string projectPath, string solutionName, string targetFramework,
            string license, HostingEnvironment hosting, LanguageType languageType, bool isCalDav)
        {
            this.solutionName = solutionName;
            this.dte = dte;

            Params.Hosting = hosting;
            Params.Language = languageType;
			Params.PackageVersionName = "9.1.5460-Beta";
            Params.ProjectName = projectName;
            Params.OutputDir = projectPath;
            Params.License = license;
            // Puts packages beside the project folder: "C:\src\Proj" gives
            // "C:\src\Proj\..\packages", which resolves to C:\src\packages.
            Params.PackagesFolder = projectPath + @"\..\packages";
            Params.PathToGalsaZaWebDavDll = Config.PathToGalsaZaWebDavDll;
            Params.PathToRefactoringEssentialsDll = Config.PathToRefactoringEssentialsDll;
            Params.PathToNugetExe = String.Format("{0}\\Tools\\nuget.exe", Config.PathToCallingAssembly);
            Params.PathToConverterExe = String.Format("{0}\\Tools\\GalsaZa.ConvertToVB.exe", Config.PathToCallingAssembly);
            Params.ProjectRootFolder = projectPath;
            Params.AuthStorage = AuthenticationStorage.Custom;
            Params.SampleModelPath = Config.SampleModelPath;
            Params.LogPath = Path.Combine(projectPath, "App_Data", "WebDav", "Logs"); ;
            Params.GenerateStorage = true;
            Params.TargetFramework = targetFramework;
            Params.VisualStudioVersion = dte.Version;      
            Params.BuildType = BuildType.Wizard;

            // For .NET Core a free TCP port is chosen, and the LocalDB database name gets a
            // 14-digit timestamp suffix, e.g. "WebDav-" plus digits from DateTime.Now, so each
            // generated project gets its own database.
            if (hosting == HostingEnvironment.NetCore)
            {
                Params.SamplePort = WizardUtil.GetFreeTcpPort(Params);
                Params.SqlConnectionString = "Server=(localdb)\\\\mssqllocaldb;Database=" + (isCalDav ? "CalCardDav" : "WebDav") + "-" + DateTime.Now.ToString("yyyyMMddhhmmss") + 
                    ";Trusted_Connection=True;MultipleActiveResultSets=true";
            }
            else
            {
                // Other hosts attach an .mdf file: a SQLEXPRESS user instance for Visual Studio
                // 2010, LocalDB v11.0 otherwise.
                Params.SqlConnectionString = Params.IsVisualStudio2010
                    ? "data source=.\\SQLEXPRESS;Integrated Security=SSPI;AttachDBFilename=|DataDirectory|\\WebDav\\DB\\webdav.mdf;User Instance=true"
                    : "Server=(localdb)\\v11.0;Integrated Security=SSPI;AttachDbFileName=|DataDirectory|\\WebDav\\DB\\WebDav.mdf";

                // IIS gets an absolute file path, "|DataDirectory|\WebDav\DB\WebDav.mdf" becoming
                // "<ProjectRootFolder>\App_Data\WebDav\DB\WebDav.mdf". The "\WebDav\" replacement
                // runs first so that a project root containing "\WebDav\" is not rewritten.
                if (hosting == HostingEnvironment.IIS)
                {
                    Params.SqlConnectionString = Params.SqlConnectionString.Replace("\\WebDav\\", "\\App_Data\\WebDav\\");
                    Params.SqlConnectionString = Params.SqlConnectionString.Replace("|DataDirectory|", Params.ProjectRootFolder);
                }
               
            }

            // CalDAV mode also sets AddCustomGetHandler, but the npm step in Generate still skips
            // it because that step requires CalDav and CardDav to be false. In the other branch
            // only WebSockets and DASL are set; every other flag keeps its ProcessingParams value.
            if (isCalDav)
            {                
                Params.CalDav = true;
                Params.CardDav = true;
                Params.ACL = true;
               
                Params.Class2 = false;
                Params.MicrosoftExtensions = false;
                Params.Storage = StorageType.Db;
                Params.AuthenticationType = AuthenticationType.Ntlm;
                Params.RepositoryPath = Path.Combine(Params.OutputDir, @"App_Data\WebDav\Repository");
                Params.PopulateWithSampleData = false;
                Params.AddCustomGetHandler = true;
                        
            }
            else
            {
                Params.WebSockets = true;
                Params.DASL = true;
            }

        }
        #endregion
        
        /// <summary>
        /// Generate output
        /// </summary>
        /// <returns>Generation status</returns>
        public override bool Generate(object view)
        {
            // Reset on each call so the flag reflects only this run.
            NpmCommandFailed = false;

            TemplateProcessor tp = new TemplateProcessor();
            // With a null view no handlers are attached, so template messages are not forwarded
            // anywhere.
            if (view != null)
            {
                v = view as StepFinal;

                tp.OnMessage += new Action<string>(StepForward);
                tp.OnRollback += new Action<string>(RollBackStep);
            }
            
            // A failure during template processing undoes the generated output through RollBack
            // and is rethrown. Failures in the later steps get no rollback.
            try
            {               
                tp.ProcessTemplate(Params);
               
            }
            catch
            {
                tp.RollBack();
                throw;
            }

            // A non-zero npm exit code is recorded in NpmCommandFailed instead of being thrown,
            // and generation continues. TrimEnd keeps a trailing backslash in the root from
            // doubling before "wwwroot"; "& exit" ends the cmd.exe session after npm.
            if (Params.AddCustomGetHandler && !Params.CalDav && !Params.CardDav)
            {
                StepForward("Getting client scripts from npm");

                string webDavJs = string.Format("npm install webdav.client --prefix \"{0}\\wwwroot\\js\"", Params.ProjectRootFolder.TrimEnd('\\'));
                string cmd = string.Format("{0} & exit", webDavJs);

                NpmCommandFailed = tp.ExcecuteCommand("cmd.exe", cmd, Params) != 0;
            }

            string solutionFileName = GetSolutionFileName(solutionName, Params.ProjectName);
            // A solution is created only when the open one has no projects. Its folder is the
            // parent of OutputDir when a solution name was given.
            if (dte != null)
                if (dte.Solution.Projects.Count < 1)
                {
                    dte.Solution.Create(oneFolderHigher(Params.OutputDir, solutionName), solutionFileName);
                }

            string projectFile = Path.Combine(Params.ProjectRootFolder,
                Params.ProjectName + (Params.Language == LanguageType.CSharp ? ".csproj" : ".vbproj"));
            // Only C# project files are patched by ConvertProjectTo2012.
            if (Params.Language == LanguageType.CSharp)
            {
                ConvertProjectTo2012(projectFile, Params);
            }
            if (Params.IsVisualStudio2013 && Params.Hosting == HostingEnvironment.IIS)
                DisableVSHostingProcess(projectFile);

            if (dte != null)
            {
                EnvDTE.Project proj = null;
                // If AddFromFile throws a COMException, the solution is saved to disk and the
                // project entry is written into the .sln text; proj then stays null.
                try
                {
                    proj = dte.Solution.AddFromFile(projectFile, false);
                }
                catch (COMException)
                {
                    string solutFile = Path.Combine(oneFolderHigher(Params.OutputDir, solutionName), solutionFileName);
                    dte.Solution.SaveAs(solutFile);
                    AddNewProject(solutFile, projectFile, Params.ProjectName);
                }

                // proj is the project just added. It stays null when the project entry was
                // written into the .sln text instead.
                if (Params.Hosting == HostingEnvironment.IIS && proj != null)
                {
                    // Sets the web application debug start action to 1 and opens Web.config in the
                    // code view.
                    proj.Properties.Item("WebApplication.DebugStartAction").Value = 1;

                    var pi = proj.ProjectItems.Item("Web.config");
                    pi.Open(EnvDTE.Constants.vsViewKindCode);
                }
            }

            // Returns true whenever no exception escapes; an npm failure is reported only through
            // NpmCommandFailed.
            return true;
        }

        /// <summary>
        /// Scans the conditioned PropertyGroups in the MSBuild namespace whose Condition contains
        /// "Debug". A group that already has UseVSHostingProcess gets it set to false, and the
        /// whole scan stops there. Each earlier Debug group without the element gets a new one
        /// appended.
        /// </summary>
        private void DisableVSHostingProcess(string projectFile)
        {
            XmlDocument XProjFile = new XmlDocument();
            XProjFile.Load(projectFile);

            List<XmlElement> propertyGroups = new List<XmlElement>();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(XProjFile.NameTable);
            nsmgr.AddNamespace("x", "http://schemas.microsoft.com/developer/msbuild/2003");
            propertyGroups.AddRange(XProjFile.SelectNodes("//x:PropertyGroup[@Condition]", nsmgr).Cast<XmlElement>());

            foreach (var pgrp in propertyGroups)
            {
                string cond = pgrp.Attributes["Condition"].Value;
                if (cond.Contains("Debug"))
                {
                    bool exists = false;
                    foreach (XmlElement e in pgrp.ChildNodes)
                        if (e.Name == "UseVSHostingProcess") { e.InnerText = "false"; exists = true; break; }
                    if (exists)
                    {
                        break;
                    }                      
                    
                    // The element is created in the MSBuild namespace so that it is saved without
                    // an empty xmlns attribute under the namespaced parent.
                    XmlElement propDisable = XProjFile.CreateElement("UseVSHostingProcess", "http://schemas.microsoft.com/developer/msbuild/2003");
                    propDisable.InnerText = "false";
                    pgrp.AppendChild(propDisable);
                    
                }
            }

            XProjFile.Save(projectFile);
        }

        /// <summary>
        /// Template for a .sln Project entry; AddNewProject fills in the type GUID, name, relative
        /// path and instance GUID.
        /// </summary>
        private static string projPart = "Project(\"{[PROJECT-GUID]}\") = \"[PROJ-NAME]\", \"[PROJ-PATH]\", \"{[PUT-GUID-HERE]}\"\r\nEndProject";

        /// <summary>
        /// Renames the project file to "&lt;name&gt;copy" and streams its lines back into a new
        /// UTF-8 file, then deletes the copy. The propertyGroup block is written just before the
        /// Microsoft.CSharp.targets import. The v10.0 WebApplication targets import gets
        /// Condition="false". The "&lt;/Project&gt;" line is written without a newline, and any
        /// lines after it are dropped.
        /// </summary>
        private static void ConvertProjectTo2012(string projectFile, ProcessingParams param)
        {
            string projectFileOld = projectFile + "copy";
            File.Move(projectFile, projectFileOld);
            using (StreamReader input = new StreamReader(projectFileOld))
            using (StreamWriter output = new StreamWriter(projectFile, false, Encoding.UTF8))
            {
                while (input.Peek() >= 0)
                {
                    string line = input.ReadLine();

                    if (line.Contains(@"<Import Project=""$(MSBuildToolsPath)\Microsoft.CSharp.targets"" />"))
                    {
                        output.WriteLine(propertyGroup);
                    }
                    if (line.Contains(@"v10.0\WebApplications\Microsoft.WebApplication.targets"))
                    {
                        line = line.Replace(@".targets"" />", @".targets"" Condition=""false"" />");
                    }
                    if (line.Contains(@"</Project>"))
                    {
                        //вырезаем завершающий тэг
                        output.Write(line);
                        break;
                    }
                    output.WriteLine(line);
                }
            }
            File.Delete(projectFileOld);
        }
        /// <summary>
        /// Rewrites the .sln through a renamed copy. Before the line that is exactly "Global" (no
        /// indentation) it inserts the project entry, and right after it the configuration
        /// sections, all sharing one new upper-case GUID. A solution without such a line is copied
        /// unchanged.
        /// </summary>
        private static void AddNewProject(string solutionFile, string projectFile, string projName)
        {
            string solutionFileOld = solutionFile + "copy";
            File.Move(solutionFile, solutionFileOld);
            string guid = Guid.NewGuid().ToString().ToUpper();

            using (StreamReader input = new StreamReader(solutionFileOld))
            using (StreamWriter output = new StreamWriter(solutionFile, false, Encoding.UTF8))
            {
                while (input.Peek() >= 0)
                {
                    string line = input.ReadLine();

                    if (line.Equals("Global"))
                    {
                        //add project description part
                        string projDescription = projPart.Replace("[PROJECT-GUID]", DetectProjGuid(projectFile));
                        projDescription = projDescription.Replace("[PROJ-NAME]", projName);
                        projDescription = projDescription.Replace("[PROJ-PATH]", GetShortPath(solutionFile, projectFile));
                        output.WriteLine(projDescription.Replace("[PUT-GUID-HERE]", guid));

                        //add global section part
                        line = line + Environment.NewLine + globalSectionPart.Replace("[PUT-GUID-HERE]", guid);
                    }
                    output.WriteLine(line);                    
                }
            }
          
            File.Delete(solutionFileOld);
        }

        /// <summary>
        /// Removes the solution directory from the project path: solution "C:\src\Sol.sln" and
        /// project "C:\src\Proj\Proj.csproj" give "Proj\Proj.csproj".
        /// </summary>
        private static string GetShortPath(string solutionFile, string projectFile)
        {
            string solutDir = Path.GetDirectoryName(solutionFile);
            projectFile = projectFile.Replace(solutDir, "");
            return projectFile.TrimStart(new[] { '\\' });
        }

        /// <summary>
        /// Reads the first line containing "}&lt;/ProjectTypeGuids&gt;" and returns its last braced
        /// GUID in upper case: "&lt;ProjectTypeGuids&gt;{a};{b}&lt;/ProjectTypeGuids&gt;" yields
        /// "B". Returns null when no such line exists.
        /// </summary>
        private static string DetectProjGuid(string projectFile)
        {
            using (StreamReader input = new StreamReader(projectFile))
            {
                while (input.Peek() >= 0)
                {
                    string line = input.ReadLine();
                    if (line.Contains(@"}</ProjectTypeGuids>"))
                    {
                        int substrSt = line.LastIndexOf("{");
                        int substrEnd = line.LastIndexOf("}");
                        return line.Substring(substrSt + 1, substrEnd - substrSt - 1).ToUpper();                    
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Defines VisualStudioVersion (10.0) and VSToolsPath only when they are not already set by
        /// the build environment.
        /// </summary>
        const string propertyGroup = @"  <PropertyGroup>
    <VisualStudioVersion Condition=""'$(VisualStudioVersion)' == ''"">10.0</VisualStudioVersion>
    <VSToolsPath Condition=""'$(VSToolsPath)' == ''"">$(MSBuildExtensionsPath32)\Microsoft\VisualStudio\v$(VisualStudioVersion)</VSToolsPath>
  </PropertyGroup>";

        /// <summary>
        /// Debug and Release Any CPU configuration sections for the project instance GUID, inserted
        /// directly after the "Global" line.
        /// </summary>
        const string globalSectionPart = @"    GlobalSection(SolutionConfigurationPlatforms) = preSolution
		Debug|Any CPU = Debug|Any CPU
		Release|Any CPU = Release|Any CPU
	EndGlobalSection
	GlobalSection(ProjectConfigurationPlatforms) = postSolution
		{[PUT-GUID-HERE]}.Debug|Any CPU.ActiveCfg = Debug|Any CPU
		{[PUT-GUID-HERE]}.Debug|Any CPU.Build.0 = Debug|Any CPU
		{[PUT-GUID-HERE]}.Release|Any CPU.ActiveCfg = Release|Any CPU
		{[PUT-GUID-HERE]}.Release|Any CPU.Build.0 = Release|Any CPU
	EndGlobalSection";

        /// <summary>
        /// With a solution name, returns the parent folder ("C:\src\Proj" gives "C:\src");
        /// otherwise returns the folder unchanged.
        /// </summary>
        private string oneFolderHigher(string folder, string solutName)
        {
            if (!string.IsNullOrEmpty(solutName))
            {
                return Path.GetDirectoryName(folder);
            }
            else
                return folder;
        }

        /// <summary>
        /// Worked cases: solution "Sol" gives "Sol.sln". Project "Site12" walks back over the
        /// digits to i = 3 and gives "WebDavSolution12.sln". An all-digit "123" ends at i = -1 and
        /// gives "WebDavSolution123.sln". "Site" gives "WebDavSolution.sln".
        /// </summary>
        private string GetSolutionFileName(string solutName, string projectName)
        {
            if (!string.IsNullOrEmpty(solutName))
            {
                return solutName + ".sln";
            }
            else if (Char.IsDigit(projectName[projectName.Length - 1]))
            {
                int i = projectName.Length - 1;
                for (; i >= 0; i--)
                {
                    if (!Char.IsDigit(projectName[i]))
                    {
                        break;
                    }
                }
                return "WebDavSolution" + projectName.Substring(i + 1) + ".sln";
            }
            else
                return "WebDavSolution.sln";
        }

        /// <summary>
        /// Prefixes "-" so the view can tell rollback messages apart. BeginInvoke queues v.Forward
        /// on the view's thread without blocking the template processor.
        /// </summary>
        private void RollBackStep(string message)
        {
            v.BeginInvoke(new Action<string>(v.Forward), "-" + message);
        }
        private void StepForward(string message)
        {
            
            v.BeginInvoke(new Action<string>(v.Forward), message);            

        }
    }
}
