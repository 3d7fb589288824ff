/*
 * Creates a new WebDAV server project from templates and adds it to a Visual Studio solution. The
 * constructor fills the inherited Params from the wizard's choices. Generate then runs the
 * template processor on those Params and relays its progress and rollback messages to the final
 * wizard form. After that it creates a solution if none holds projects, patches the generated
 * project file and adds the project to the solution. If the automation call that adds the project
 * fails, the solution is saved and the project entry is written into the .sln text directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using EnvDTE;
using EnvDTE80;
using GalsaZa.WebDav.Server.SampleGenerator5_6_3502;

namespace GalsaZa.WebDAV.Server.Wizard5_6_3502_12.Generator
{
	public class NewProjectGenerator : GeneratorBase
	{
		/// <summary>
		/// Visual Studio automation object; Generate checks it for null before every solution call.
		/// </summary>
		private readonly DTE dte;
		private readonly string solutionName;

		/// <summary>
		/// Final wizard step form; it is set only in Generate and is used by the two message
		/// handlers.
		/// </summary>
		private Forms.StepFinal v;

		/// <summary>
		/// Configuration sections that AddNewProject writes after the "Global" line; every
		/// [PUT-GUID-HERE] is replaced with the new project's GUID.
		/// </summary>
		private const string globalSectionPart =
			"    GlobalSection(SolutionConfigurationPlatforms) = preSolution\r\n\t\tDebug|Any CPU = Debug|Any CPU\r\n\t\tRelease|Any CPU = Release|Any CPU\r\n\tEndGlobalSection\r\n\tGlobalSection(ProjectConfigurationPlatforms) = postSolution\r\n\t\t{[PUT-GUID-HERE]}.Debug|Any CPU.ActiveCfg = Debug|Any CPU\r\n\t\t{[PUT-GUID-HERE]}.Debug|Any CPU.Build.0 = Debug|Any CPU\r\n\t\t{[PUT-GUID-HERE]}.Release|Any CPU.ActiveCfg = Release|Any CPU\r\n\t\t{[PUT-GUID-HERE]}.Release|Any CPU.Build.0 = Release|Any CPU\r\n\tEndGlobalSection"
		;

		/// <summary>
		/// ConvertProjectTo2012 writes this just before the C# targets import, so
		/// VisualStudioVersion defaults to 10.0 and VSToolsPath is set only when the build has not
		/// supplied them.
		/// </summary>
		private const string propertyGroup = "  <PropertyGroup>\r\n    <VisualStudioVersion Condition=\"'$(VisualStudioVersion)' == ''\">10.0</VisualStudioVersion>\r\n    <VSToolsPath Condition=\"'$(VSToolsPath)' == ''\">$(MSBuildExtensionsPath32)\\Microsoft\\VisualStudio\\v$(VisualStudioVersion)</VSToolsPath>\r\n  </PropertyGroup>";

		public NewProjectGenerator(DTE dte, string projectName, string projectPath, string solutionName, string targetFramework, string license,
			HostingEnvironment hosting, LanguageType languageType, bool isCalDav)
		{
			this.solutionName = solutionName;
			this.dte = dte;

			Params.Hosting = hosting;
			Params.Language = languageType;
			Params.PackageVersionName = "5.6.3502";
			Params.ProjectName = projectName;
			Params.OutputDir = projectPath;
			Params.License = license;
			// Packages go beside the project folder: C:\Src\Site gives C:\Src\Site\..\packages,
			// which is C:\Src\packages.
			Params.PackagesFolder = projectPath + @"\..\packages";
			Params.PathToGalsaZaCollabDll = Config.PathToGalsaZaCollabDll;
			Params.PathToGalsaZaWebDavDll = Config.PathToGalsaZaWebDavDll;
			Params.PathToRefactoringEssentialsDll = Config.PathToRefactoringEssentialsDll;
			// Tool paths climb two folders from the assembly directory, the same root that Config
			// uses for the libraries.
			Params.PathToNugetExe = string.Format(@"{0}\..\..\Tools\nuget.exe", Config.PathToCallingAssembly);
			Params.PathToConverterExe = String.Format(@"{0}\..\..\Tools\GalsaZa.ConvertToVB.exe", Config.PathToCallingAssembly);
			Params.ProjectRootFolder = projectPath;
			Params.AuthStorage = AuthenticationStorage.NewProjectFile;
			Params.SampleModelPath = Config.SampleModelPath;
			Params.LogPath = Path.Combine(projectPath, @"App_Data\WebDav\Logs");
			Params.GenerateStorage = true;
			Params.TargetFramework = targetFramework;
			Params.VisualStudioVersion = dte.Version;
			Params.BuildType = BuildType.Wizard;

			
			if (hosting == HostingEnvironment.SSTP)
			{
				Params.SqlConnectionString = @"Server=(localdb)\\mssqllocaldb;Database=WebDav;Trusted_Connection=True;MultipleActiveResultSets=true";
			}
			else
			{
				Params.SqlConnectionString = Params.IsVisualStudio2010
					? @"data source=.\SQLEXPRESS;Integrated Security=SSPI;AttachDBFilename=|DataDirectory|\WebDav\DB\webdav.mdf;User Instance=true"
					: @"Server=(localdb)\v11.0;Integrated Security=SSPI;AttachDbFileName=|DataDirectory|\WebDav\DB\WebDav.mdf";

				if (Params.Hosting == HostingEnvironment.Local)
				{
					// For local hosting the database path is made absolute.
					// |DataDirectory|\WebDav\DB\WebDav.mdf first becomes
					// |DataDirectory|\App_Data\WebDav\DB\WebDav.mdf, and with project folder
					// C:\Src\Site it then becomes C:\Src\Site\App_Data\WebDav\DB\WebDav.mdf.
					Params.SqlConnectionString = Params.SqlConnectionString.Replace(@"\WebDav\", @"\App_Data\WebDav\");
					Params.SqlConnectionString = Params.SqlConnectionString.Replace(@"|DataDirectory|", Params.ProjectRootFolder);
				}
			}


			// CalDAV projects turn on CalDAV, CardDAV and ACL and turn off Class 2 and Microsoft
			// extensions. They store data on the local file system with Windows authentication and
			// no sample data. Other projects only add WebSockets and DASL.
			if (isCalDav)
			{
				Params.CalDav = true;
				Params.CardDav = true;
				Params.ACL = true;
				Params.Class2 = false;
				Params.MicrosoftExtensions = false;
				Params.Storage = StorageType.LocalFileSystem;
				Params.AuthenticationType = AuthenticationType.Windows;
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




		private void RollBackStep(string message)
		{
			// BeginInvoke posts the call to the form's UI thread without waiting; the only
			// difference from StepForward is the leading "-".
			v.BeginInvoke(new Action<string>(v.Forward), "-" + message);
		}

		private void StepForward(string message)
		{
			v.BeginInvoke(new Action<string>(v.Forward), message);
		}

		public override bool Generate(object view)
		{
			TemplateProcessor tp = new TemplateProcessor();

			// Without a view nothing subscribes to the processor's events.
			if (view != null)
			{
				v = view as Forms.StepFinal;

				tp.OnMessage += StepForward;
				tp.OnRollback += RollBackStep;
			}

			try
			{
				tp.ProcessTemplate(Params);
			}
			catch
			{
				// The processor undoes its own partial output, then the exception is rethrown, so
				// no solution or project steps run.
				tp.RollBack();
				throw;
			}

			string solutionFileString = GetSolutionFileName(solutionName, Params.ProjectName);

			// A new solution is created only when the open one has no projects; with a solution
			// name it goes in the parent of the output folder.
			if (dte != null)
				if (dte.Solution.Projects.Count < 1)
				{
					{ dte.Solution.Create(oneFolderHigher(Params.OutputDir, solutionName), solutionFileString); }
				}

			// The project file name follows the language: Site gives Site.csproj for C# and
			// Site.vbproj otherwise.
			string project = Path.Combine(Params.ProjectRootFolder, Params.ProjectName + (Params.Language == LanguageType.CSharp ? ".csproj" : ".vbproj"));

			if (Params.Language == LanguageType.CSharp)
			{
				ConvertProjectTo2012(project, Params);
			}

			if (Params.IsVisualStudio2013 && Params.Hosting == HostingEnvironment.Local)
				DisableVSHostingProcess(project);

			if (dte != null)
			{
				EnvDTE.Project proj = null;
				try
				{
					proj = dte.Solution.AddFromFile(project);
				}
				catch (COMException)
				{
					// The solution is saved first so that AddNewProject has a .sln file on disk to
					// rewrite.
					string solFile = Path.Combine(oneFolderHigher(Params.OutputDir, solutionName), solutionFileString);

					dte.Solution.SaveAs(solFile);	

					AddNewProject(solFile, project, Params.ProjectName);
				}

				if (Params.Hosting == HostingEnvironment.IIS && proj != null)
				{
					// proj is the project just added. It stays null when the project entry was
					// written into the .sln text instead.
					proj.Properties.Item("WebApplication.DebugStartAction").Value = 1;

					//Open the Web.config file
					EnvDTE.ProjectItem item = proj.ProjectItems.Item("Web.config");

					item.Open(EnvDTE.Constants.vsViewKindTextView);


				}
			}
			return true;
		}

		private void DisableVSHostingProcess(string projectFile)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(projectFile);

			XmlNamespaceManager nsManager = new XmlNamespaceManager(doc.NameTable);
			// The prefix x is needed because project elements are in the MSBuild namespace, and
			// XPath has no default namespace.
			nsManager.AddNamespace("x", "http://schemas.microsoft.com/developer/msbuild/2003");

			// Find the nodes with a Condition attribute
			var toBeProcessed = doc.SelectNodes(@"//x:PropertyGroup[@Condition]", nsManager)
									.Cast<XmlElement>()
									.ToList();

			// Each conditional PropertyGroup whose condition mentions Debug gets
			// UseVSHostingProcess set to false. An existing element is overwritten; otherwise a
			// new one is appended. Once an existing element has been updated, the loop stops and
			// later groups are left as they are.
			foreach (XmlElement el in toBeProcessed)
			{
				string cond = el.Attributes[@"Condition"].Value;

				if (cond.Contains("Debug"))
				{
					bool wasUpdated = false;

					foreach (XmlElement nn in el.ChildNodes)
					{
						if (nn.Name == @"UseVSHostingProcess")
						{
							nn.InnerText = "false";
							wasUpdated = true;
							break;
						}
					}

					if (wasUpdated)
						break;

					// Create new element <UseVSHostingProcess>false</UseVSHostingProcess>
					XmlElement newElement = doc.CreateElement(@"UseVSHostingProcess", "http://schemas.microsoft.com/developer/msbuild/2003");
					newElement.InnerText = "false";
					// The element was created in the MSBuild namespace, so the saved file gets no
					// empty xmlns attribute on it.
					el.AppendChild(newElement);
				}
			}

			doc.Save(projectFile);
		}

		private static void ConvertProjectTo2012(string projectFile, ProcessingParams param)
		{
			string newFileName = projectFile + "copy";
			// The original is renamed to a copy and read line by line, then rewritten under its
			// own name in UTF-8; the copy is deleted at the end.
			File.Move(projectFile, newFileName);

			using (StreamReader reader = new StreamReader(newFileName))
			using (StreamWriter writer = new StreamWriter(projectFile, false, Encoding.UTF8))
			{
				while (reader.Peek() >= 0)
				{
					string line = reader.ReadLine();

					if (line.Contains("<Import Project=\"$(MSBuildToolsPath)\\Microsoft.CSharp.targets\" />"))
					{
						writer.WriteLine(propertyGroup);
					}

					if (line.Contains(@"v10.0\WebApplications\Microsoft.WebApplication.targets"))
					{
						// Adding Condition="false" makes MSBuild skip the v10.0 web application
						// targets import.
						line = line.Replace(@".targets"" />", @".targets"" Condition=""false"" />");
					}

					// Writing stops at the closing tag, which is written without a trailing
					// newline; any lines after it are dropped.
					if (line.Contains("</Project>"))
					{
						writer.Write(line);
						break;
					}

					writer.WriteLine(line);
				}
			}
			File.Delete(newFileName);
		}

		private const string projPart = "Project(\"{[PROJECT-GUID]}\") = \"[PROJ-NAME]\", \"[PROJ-PATH]\", \"{[PUT-GUID-HERE]}\"\r\nEndProject";

		private static void AddNewProject(string solutionFile, string projectFile, string projName)
		{
			string newFileName = solutionFile + "copy";

			File.Move(solutionFile, newFileName);
			// One upper-case GUID identifies the project in both the entry and the configuration
			// lines.
			string newGuid = (Guid.NewGuid()).ToString().ToUpper();

			using (StreamReader reader = new StreamReader(newFileName))
			using (StreamWriter writer = new StreamWriter(solutionFile, false, Encoding.UTF8))
			{
				while (reader.Peek() >= 0)
				{
					string line = reader.ReadLine();

					// The line must be exactly "Global": the project entry is written before it,
					// and the configuration sections follow it.
					if (line.Equals("Global"))
					{
						string part = projPart.Replace("[PROJECT-GUID]", DetectProjGuid(projectFile));
						part = part.Replace("[PROJ-NAME]", projName);
						part = part.Replace("[PROJ-PATH]", GetShortPath(solutionFile, projectFile));

						writer.WriteLine(part.Replace("[PUT-GUID-HERE]", newGuid));

						line = line + Environment.NewLine + globalSectionPart.Replace("[PUT-GUID-HERE]", newGuid);
					}
					writer.WriteLine(line);
				}
			}
			File.Delete(newFileName);
		}

		/// <summary>
		/// Removes the solution folder and leading backslashes to give a path relative to the
		/// solution, e.g. C:\Src\All.sln and C:\Src\Site\Site.csproj give Site\Site.csproj.
		/// </summary>
		private static string GetShortPath(string solutionFile, string projectFile)
		{
			string solutionFileFolder = Path.GetDirectoryName(solutionFile);
			projectFile = projectFile.Replace(solutionFileFolder, "");
			return projectFile.TrimStart(new char[] { '\\' });
		}

		/// <summary>
		/// Returns the last GUID on the first line containing "}&lt;/ProjectTypeGuids&gt;", without
		/// braces and upper-cased; returns null when no such line exists.
		/// </summary>
		private static string DetectProjGuid(string projectFile)
		{
			using (StreamReader reader = new StreamReader(projectFile))
			{
				while (reader.Peek() >= 0)
				{
					string line = reader.ReadLine();

					if (line.Contains("}</ProjectTypeGuids>"))
					{
						int indexOfOpenGuid = line.LastIndexOf("{");
						int indexOfCloseGuid = line.LastIndexOf("}");
						return line.Substring(indexOfOpenGuid + 1, indexOfCloseGuid - indexOfOpenGuid - 1).ToUpper();
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// With a solution name the solution sits in the parent of the project folder; without one
		/// it uses the project folder itself.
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
		/// With no solution name, trailing digits of the project name are kept. For Project12 the
		/// loop stops at index 6 ('t'), giving WebDavSolution12.sln. An all-digit name such as 123
		/// gives WebDavSolution123.sln, and a name without a trailing digit gives
		/// WebDavSolution.sln.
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
					if (!char.IsDigit(projectName[i]))
					{
						break;
					}
				}

				return "WebDavSolution" + projectName.Substring(i + 1) + ".sln";
			}
			else
				return "WebDavSolution.sln";
		}
	}
}
