/*
 * Generates a project from a directory of text templates. Each template is run through the
 * text-templating engine, stripped of marker comments, moved into the target namespace and written
 * under the output directory, and an existing .config file is merged with the new content rather
 * than replaced. ProcessTemplate places the parameters in the logical call context for the run.
 * processTemplateInternal then does the file pass, rewrites the .csproj files against the
 * generated set, and creates the storage and log folders. FilesGenerated, originalConfigs and
 * directoriesBefore are filled during a run and read by RollBack, so RollBack only undoes a run
 * made on the same instance; progress goes out through OnMessage and undo steps through
 * OnRollback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualStudio.TextTemplating;
using System.Text.RegularExpressions;
using System.Xml;
using System.Linq;
using System.Net.NetworkInformation;

namespace GalsaZa.WebDav.Server.SampleGenerator
{
    public class TemplateProcessor
    {
        /// <summary>
        /// Folder name whose files keep their own subfolder under ProjectRootFolder, where other
        /// .aspx and web.config files are moved straight into ProjectRootFolder.
        /// </summary>
        const string CONST_AjaxFileBrowser = "AjaxFileBrowser";

        /// <summary>
        /// Immediate subdirectories of ProjectRootFolder that existed before the run; RollBack
        /// never deletes these, even when they end up empty.
        /// </summary>
        List<string> directoriesBefore = new List<string>();

        /// <summary>
        /// Content of config files that existed before merging; RollBack writes it back.
        /// </summary>
        Dictionary<string, string> originalConfigs = new Dictionary<string, string>();

        /// <summary>
        /// Backing delegate for OnMessage; it stays null until a handler subscribes.
        /// </summary>
        private Action<string> _onMessage;
        /// <summary>
        /// Maps each template's path relative to SampleModelPath, with the model name replaced by
        /// ProjectName, to the absolute path written. processNewProjectFile matches .csproj Include
        /// values against the keys, and RollBack walks the values. Adding the same relative path
        /// twice throws.
        /// </summary>
        public Dictionary<string, string> FilesGenerated = new Dictionary<string, string>();

        public event Action<string> OnMessage
        {
            add { _onMessage += value; }
            remove { _onMessage -= value; }
        }

        /// <summary>
        /// Does nothing when no handler is attached; it is also passed as the logging callback to
        /// ConfigMerger and DatabaseGenerator.
        /// </summary>
        void logMessage(string message)
        {
            if (_onMessage != null)
                _onMessage.Invoke(message);
        }

        /// <summary>
        /// Removes every __word__ placeholder segment and its trailing backslash, so
        /// C:\out\__Web__\Default.aspx becomes C:\out\Default.aspx. When ProjectRootFolder is set,
        /// .aspx files and web.config outside an AjaxFileBrowser folder go directly into
        /// ProjectRootFolder. Files whose immediate folder is AjaxFileBrowser go to
        /// ProjectRootFolder\AjaxFileBrowser. Without a ProjectRootFolder, only the placeholder
        /// removal applies.
        /// </summary>
        string fixFilePath(string filePath, ProcessingParams processingParams)
        {
            filePath = Regex.Replace(filePath, @"__\w+__\\?", m => { return ""; }, RegexOptions.Singleline);
            string dirName = Path.GetDirectoryName(filePath);
            // Keeps only the last folder name: C:\out\AjaxFileBrowser\a.html gives
            // AjaxFileBrowser.
            dirName = dirName.Substring(dirName.LastIndexOf('\\') + 1);

            // The extension is lower-cased, so .ASPX matches as well.
            if (Path.GetExtension(filePath).ToLower() == ".aspx" && dirName != CONST_AjaxFileBrowser
                && processingParams.ProjectRootFolder != null)
            {
                filePath = Path.Combine(processingParams.ProjectRootFolder, Path.GetFileName(filePath));
            }

            if (Path.GetFileName(filePath).ToLower() == "web.config" && dirName != CONST_AjaxFileBrowser
                && processingParams.ProjectRootFolder != null)
            {
                filePath = Path.Combine(processingParams.ProjectRootFolder, Path.GetFileName(filePath));
            }

            if (dirName == CONST_AjaxFileBrowser && processingParams.ProjectRootFolder != null)
            {
                filePath = Path.Combine(processingParams.ProjectRootFolder, "AjaxFileBrowser\\" + Path.GetFileName(filePath));
            }

            return filePath;
        }

        /// <summary>
        /// Runs the whole generation and returns true; a template error throws instead of returning
        /// false.
        /// </summary>
        bool processTemplateInternal(ProcessingParams processingParams)
        {
            // Must run before any output is written so that RollBack can tell pre-existing folders
            // from ones this run created.
            RememberFoldersTree(processingParams);

            string[] extensions = new string[] {".cs", ".resx", ".config", ".csproj", ".html",
                ".sql", ".aspx", ".bat", ".manifest" };

            foreach (var file in FileEnumerator.EnumerateDirectory(processingParams.SampleModelPath, extensions, false))
            {
                logMessage("Processing " + file);

                // With project files turned off, .csproj templates are skipped entirely and never
                // enter FilesGenerated.
                if (processingParams.DontGenerateProjectFiles && Path.GetExtension(file) == ".csproj")
                {
                    continue;
                }

                // A fresh host and engine for each file, so the errors collected on host belong to
                // this template only.
                var host = new Host();
                var engine = new Engine();

                host.TemplateFile = file;

                var templateContent = File.ReadAllText(host.TemplateFile);
                // Templates may store the directive opener escaped as "&lt;#" so it survives as
                // plain text; it is restored before the engine runs.
                templateContent = templateContent.Replace("&lt;#", "<#");
                var content = engine.ProcessTemplate(templateContent, host);

                // Strips //! markers together with the whitespace before them, keeping any text
                // after them. A match that began with a line break is replaced by one CRLF, so a
                // run of marker lines collapses without joining the lines around it.
                content = System.Text.RegularExpressions.Regex.Replace(content, @"\r?\n?(\s*//!)+",
                    m => { return m.Value.Contains("\n") ? "\r\n" : ""; }, RegexOptions.Singleline);

                content = System.Text.RegularExpressions.Regex.Replace(content, String.Format(@"\r?\n?\s*{0}.*?{1}", @"/\*!", @"!\*/"),
                    "", RegexOptions.Singleline);
                // Same for blocks opened by <!--!; the closer !-->* is !-- followed by any number
                // of >, so !-- alone also ends the block.
                content = System.Text.RegularExpressions.Regex.Replace(content, String.Format(@"\r?\n?\s*{0}.*?{1}", @"<!--!", @"!-->*"),
                   "", RegexOptions.Singleline);

                // Must run before the namespace replacement below, which would otherwise rewrite
                // the assembly part of these qualified names instead of dropping it.
                if (processingParams.DontGenerateProjectFiles)
                {
                    content = content.Replace(", GalsaZa.WebDav.Server.SampleModel", "");
                }

                content = content.Replace("GalsaZa.WebDav.Server.SampleModel", processingParams.Namespace);

                // Drops whole lines containing //$; content is split on CRLF only, so lines
                // separated by a bare LF are tested as one.
                if (processingParams.RemoveExampleComments)
                {
                    List<string> lines = new List<string>(content.Split(new string[] { "\r\n" }, StringSplitOptions.None));
                    lines.RemoveAll(s => s.Contains("//$"));
                    content = String.Join("\r\n", lines.ToArray());
                }

                // Placeholders are resolved by their dots. Foo.__X__.Bar becomes Foo.Bar, since a
                // match with dots on both sides becomes one dot. Foo.__X__ becomes Foo, since a
                // dot on one side is removed with the match. A placeholder with no dot is left as
                // it is.
                content = Regex.Replace(content, @"\.?__\w+__\.?", m =>
                    {
                        return (m.Value.StartsWith(".") && m.Value.EndsWith(".") ? "." :
                            (!m.Value.StartsWith(".") && !m.Value.EndsWith(".") ? m.Value : ""));
                    }, RegexOptions.Singleline);

                // Errors are checked after the text has been transformed; the exception aborts the
                // whole run, and files already written remain in FilesGenerated for RollBack.
                if (host.Errors.HasErrors)
                {
                    System.Text.StringBuilder errors = new System.Text.StringBuilder();
                    foreach (var error in host.Errors)
                        errors.AppendLine(error.ToString());

                    logMessage(string.Format("Errors occurred during processing of template {0}\n {1}", file, errors));
                    throw new Exception("Template generation failed");
                }

                // A template whose output is empty or only whitespace for the chosen parameters
                // produces no file and no FilesGenerated entry.
                if (content.Trim().Length > 0)
                {
                    // With SampleModelPath C:\model and file C:\model\X\a.cs, this gives X\a.cs.
                    var relativePath = file.Substring(processingParams.SampleModelPath.Length).Trim('\\');

                    relativePath = relativePath.Replace("GalsaZa.WebDav.Server.SampleModel", processingParams.ProjectName);
                    string outputPath = Path.Combine(processingParams.OutputDir, relativePath);
                    outputPath = fixFilePath(outputPath, processingParams);

                    // Creates the whole parent chain and does nothing if it already exists.
                    Directory.CreateDirectory(Path.GetDirectoryName(outputPath));

                    if (Path.GetExtension(outputPath) == ".config")
                    {
                        bool mergeWebConfig = false;
                        if (File.Exists(outputPath))
                        {
                            // An existing config file is merged with the new content instead of
                            // overwritten, so existing settings are kept.
                            // Only content from before this run is restored by RollBack.
                            if (!FilesGenerated.ContainsValue(outputPath))
                                originalConfigs[outputPath] = File.ReadAllText(outputPath);
                            content = new ConfigMerger().MergeConfig(File.ReadAllText(outputPath), content, logMessage);
                            mergeWebConfig = true;
                        }
                        // Here the entry is recorded before the write, unlike in the branch below,
                        // so a repeated relative path throws before the merged content is written.
                        FilesGenerated.Add(relativePath, outputPath);
                        File.WriteAllText(outputPath, content);
                        if (mergeWebConfig)
                            logMessage("Merged Web.config " + outputPath);
                        else
                            logMessage("Generated file " + outputPath);
                    }
                    else
                    {
                        File.WriteAllText(outputPath, content);
                        FilesGenerated.Add(relativePath, outputPath);
                        logMessage("Generated file " + outputPath);
                    }
                }
            }

            // Runs only after every template, because rewriting Include values needs the complete
            // FilesGenerated map.
            if (!processingParams.DontGenerateProjectFiles)
            {
                logMessage("Processing project files...");
                processNewProjectFile(processingParams.ProjectRootFolder, processingParams);
            }

            if (processingParams.GenerateStorage)
            {
                if (processingParams.Storage == StorageType.Db)
                {
                    DatabaseGenerator.GenerateDatabase(processingParams, logMessage);
                }

                if (processingParams.Storage == StorageType.Ntfs)
                {
                    // The repository folder is RepositoryPath, or RepositoryPath plus DavUrlPrefix
                    // with slashes trimmed: /DAV/ under C:\repo gives C:\repo\DAV.
                    string repositorySubfolder = string.IsNullOrEmpty(processingParams.DavUrlPrefix) ? processingParams.RepositoryPath :
                           Path.Combine(processingParams.RepositoryPath, processingParams.DavUrlPrefix.Trim(new char[] { '/', '\\' }));

                    logMessage("Creating repository directory " + repositorySubfolder);
                    var repositoryDirectory = Directory.CreateDirectory(repositorySubfolder);

                    if (processingParams.PopulateWithSampleData)
                    {
                        logMessage("Populating directory with sample data.");

                        // Copies the model's Storage folder recursively into the repository,
                        // overwriting files of the same name.
                        copyDirectory(new DirectoryInfo(Path.Combine(processingParams.SampleModelPath, "Storage")), repositoryDirectory);
                    }
                }
            }
            // The default is written back into the parameters, so later readers of LogPath see the
            // folder actually used.
            if (string.IsNullOrEmpty(processingParams.LogPath))
            {
                processingParams.LogPath = Path.Combine(processingParams.OutputDir, @"App_Data\WebDav\Logs");
            }
            logMessage("Creating log directory: " + processingParams.LogPath);
            var logDirectory = Directory.CreateDirectory(processingParams.LogPath);
            // Creates an empty WebDAVlog.txt, truncating any existing one, and closes the writer
            // straight away so the file is not held open.
            var file1 = File.CreateText(Path.Combine(logDirectory.FullName, "WebDAVlog.txt"));
            file1.Close();

            return true;
        }

        /// <summary>
        /// Records only direct subdirectories, not nested ones; nothing is recorded when the folder
        /// does not exist yet.
        /// </summary>
        private void RememberFoldersTree(ProcessingParams processingParams)
        {
            if (!Directory.Exists(processingParams.ProjectRootFolder))
            {
                return;
            }
            directoriesBefore.AddRange(Directory.GetDirectories(processingParams.ProjectRootFolder));
        }

        public bool ProcessTemplate(ProcessingParams processingParams)
        {
            logMessage("Start");

            // Makes the parameters available through the logical call context under "Params" for
            // code running during generation; the finally block clears the entry even when
            // generation throws.
            System.Runtime.Remoting.Messaging.CallContext.LogicalSetData("Params", processingParams);
            try
            {
                // For listener hosting with database storage, a path inside OutputDir\App_Data in
                // the connection string is rewritten. For example, C:\out\App_Data\db.mdf becomes
                // |DataDirectory|\db.mdf.
                if (processingParams.Storage == StorageType.Db
                    && processingParams.Hosting == HostingEnvironment.Listener
                    && processingParams.SqlConnectionString.Contains(processingParams.OutputDir))
                {
                    processingParams.SqlConnectionString = processingParams.SqlConnectionString.Replace(
                        Path.Combine(processingParams.OutputDir, @"App_Data"), @"|DataDirectory|");
                }


                var result = processTemplateInternal(processingParams);

                logMessage("Done");

                return result;
            }
            finally
            {
                System.Runtime.Remoting.Messaging.CallContext.LogicalSetData("Params", null);
            }
        }

        /// <summary>
        /// Copies subfolders first, recursing through CreateSubdirectory, then the files,
        /// overwriting existing ones.
        /// </summary>
        static void copyDirectory(DirectoryInfo source, DirectoryInfo target)
        {

            foreach (DirectoryInfo dir in source.GetDirectories())
            {
                copyDirectory(dir, target.CreateSubdirectory(dir.Name));
            }
            foreach (FileInfo file in source.GetFiles())
            {
                file.CopyTo(Path.Combine(target.FullName, file.Name), true);
            }
        }

        /// <summary>
        /// Keeps only the project files for TargetFramework and gives them plain names. It then
        /// rewrites each remaining project's item list, references and settings against the files
        /// actually generated.
        /// </summary>
        void processNewProjectFile(string projectDir, ProcessingParams processingParams)
        {
            // remove unneded projects
            var projectFiles = FileEnumerator.EnumerateDirectory(projectDir, new[] { ".csproj" }, false).ToList();
            // A file not ending in TargetFramework + ".csproj" is deleted. With TargetFramework
            // net45, Foo.net45.csproj is kept and Foo.net40.csproj is deleted.
            foreach (var projectFile in projectFiles)
            {
                if (!projectFile.EndsWith(processingParams.TargetFramework + ".csproj"))
                {
                    File.Delete(projectFile);
                }
            }
            // rename remained project files
            foreach (var projectFile in projectFiles)
            {
                // Files deleted above fail this test, so only the kept ones are renamed:
                // Foo.net45.csproj becomes Foo.csproj.
                if (projectFile.EndsWith(processingParams.TargetFramework + ".csproj"))
                {
                    var newName = projectFile.Replace(processingParams.TargetFramework + ".csproj", "csproj");
                    File.Move(projectFile, newName);
                }
            }

            // Enumerates again so the renamed files are picked up.
            foreach (var projectFile in FileEnumerator.EnumerateDirectory(projectDir, new[] { ".csproj" }, false))
            {
                logMessage("Processing project file " + projectFile);

                var projectDocument = new XmlDocument();
                projectDocument.Load(projectFile);

                var xmlNodes = new List<XmlElement>();

                var namespaceManager = new XmlNamespaceManager(projectDocument.NameTable);
                // Queries use the MSBuild 2003 namespace, so elements outside it are not matched.
                namespaceManager.AddNamespace("x", "http://schemas.microsoft.com/developer/msbuild/2003");

                xmlNodes.AddRange(projectDocument.SelectNodes("//x:Compile[@Include]", namespaceManager).Cast<XmlElement>());
                xmlNodes.AddRange(projectDocument.SelectNodes("//x:None[@Include]", namespaceManager).Cast<XmlElement>());
                xmlNodes.AddRange(projectDocument.SelectNodes("//x:EmbeddedResource[@Include]", namespaceManager).Cast<XmlElement>());
                xmlNodes.AddRange(projectDocument.SelectNodes("//x:Content[@Include]", namespaceManager).Cast<XmlElement>());

                // Items whose Include is not a key of FilesGenerated are removed, which drops
                // templates that produced no file. Kept items get the generated path relative to
                // projectDir: C:\proj\X\a.cs with projectDir C:\proj gives X\a.cs.
                foreach (var node in xmlNodes)
                {
                    var includeAttr = node.GetAttribute("Include");
                    if (!FilesGenerated.ContainsKey(includeAttr))
                    {
                        if (node.ParentNode != null)
                        {
                            node.ParentNode.RemoveChild(node);
                        }
                    }
                    else
                    {
                        string newIncludeAttr = FilesGenerated[includeAttr].Substring(projectDir.Length).Trim('\\');
                        node.SetAttribute("Include", newIncludeAttr);
                    }
                }

                // Each ProjectReference is replaced by a Reference element with a fixed Include
                // and a HintPath of PathToGalsaZaWebDavDll, appended at the end of the same
                // parent.
                foreach (XmlElement reference in projectDocument.SelectNodes("//x:ProjectReference", namespaceManager))
                {
                    var guid = projectDocument.CreateElement("Reference", "http://schemas.microsoft.com/developer/msbuild/2003");
                    guid.SetAttribute("Include", "GalsaZa.WebDAV.Server");

                    var packageId = projectDocument.CreateElement("HintPath", "http://schemas.microsoft.com/developer/msbuild/2003");
                    guid.AppendChild(packageId);

                    packageId.InnerText = processingParams.PathToGalsaZaWebDavDll;

                    XmlElement parentNode = (XmlElement)reference.ParentNode;

                    parentNode.RemoveChild(reference);
                    parentNode.AppendChild(guid);
                }

                // Requires a UseIISExpress element whenever IsVisualStudio2012 is set.
                if (processingParams.IsVisualStudio2012)
                {
                    var useIISExpress = (XmlElement)projectDocument.SelectSingleNode("//x:UseIISExpress", namespaceManager);
                    useIISExpress.InnerText = "true";
                }

                // Library for IIS hosting and Exe for a listener; the OutputType element must
                // exist.
                var outpuType = (XmlElement)projectDocument.SelectSingleNode("//x:OutputType", namespaceManager);
                outpuType.InnerText = (processingParams.Hosting == HostingEnvironment.IIS ? "Library" : "Exe");

                var projectGuid = (XmlElement)projectDocument.SelectSingleNode("//x:ProjectGuid", namespaceManager);
                // A new upper-case GUID gives every generated project a distinct ProjectGuid.
                projectGuid.InnerText = Guid.NewGuid().ToString().ToUpper();

                var projectTypeGuids = (XmlElement)projectDocument.SelectSingleNode("//x:ProjectTypeGuids", namespaceManager);
                // Dropped only for listener hosting; a project without the element is left as it
                // is.
                if (processingParams.Hosting == HostingEnvironment.Listener && projectTypeGuids != null)
                {
                    projectTypeGuids.ParentNode.RemoveChild(projectTypeGuids);
                }

                var webProjectProperties = (XmlElement)projectDocument.SelectSingleNode("//x:WebProjectProperties", namespaceManager);
                if (processingParams.IsVisualStudio2012 && webProjectProperties != null)
                {
                    var iisUrl = (XmlElement)webProjectProperties.SelectSingleNode("x:IISUrl", namespaceManager);
                    if (iisUrl != null)
                    {
                        // Points the IIS URL at a port that currently has no TCP listener.
                        iisUrl.InnerText = String.Format("http://localhost:{0}/", GetAvailableServerPort());
                    }
                    var useIIS = (XmlElement)webProjectProperties.SelectSingleNode("x:UseIIS", namespaceManager);
                    if (useIIS != null)
                    {
                        useIIS.InnerText = "True";
                    }
                }

                // The NTLMAuthentication element is created when missing and set to True only for
                // Ntlm; projects without WebProjectProperties are left as they are.
                bool isNtlm = processingParams.AuthenticationType == AuthenticationType.Ntlm;
                var webProjNtlm = (XmlElement)projectDocument.SelectSingleNode("//x:WebProjectProperties", namespaceManager);
                if (webProjNtlm != null)
                {
                    var elemNtlm = (XmlElement)webProjNtlm.SelectSingleNode("x:NTLMAuthentication", namespaceManager);
                    if (elemNtlm == null)
                    {
                        elemNtlm = projectDocument.CreateElement("NTLMAuthentication", "http://schemas.microsoft.com/developer/msbuild/2003");
                        webProjNtlm.AppendChild(elemNtlm);
                    }
                    elemNtlm.InnerText = isNtlm ? "True" : "False";
                }

                // Overwrites the project file in place.
                projectDocument.Save(projectFile);
            }
        }

        /// <summary>
        /// Draws random ports from 1030 to 49150 (the upper bound of Random.Next is exclusive)
        /// until one has no active TCP listener. The listener list is read again on each attempt.
        /// Only listening sockets are checked, and the chosen port is not held open.
        /// </summary>
        private int GetAvailableServerPort()
        {
            int port;
            bool isAvaliable;
            Random r = new Random();
            do
            {
                port = r.Next(1030, 49151);
                isAvaliable = true;
                IPGlobalProperties iPGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
                var tcpConnectionPorts = iPGlobalProperties.GetActiveTcpListeners();
                foreach (var connectionPort in tcpConnectionPorts)
                {
                    if (connectionPort.Port == port)
                    {
                        isAvaliable = false;
                        break;
                    }
                }
            } while (!isAvaliable);

            return port;
        }
        /// <summary>
        /// Restores each config that existed before the run to its saved text and deletes every
        /// other generated file. Access and I/O errors are skipped per file, so the remaining files
        /// are still handled. Afterwards, the parent folder of each generated file is deleted when
        /// it is empty and was not recorded in directoriesBefore. Each file path and deleted folder
        /// is reported through OnRollback.
        /// </summary>
        public void RollBack()
        {
            var directoriesToDelete = new List<string>();
            foreach (var file in FilesGenerated)
            {

                try
                {
                    logMessage(file.Value);
                    if (originalConfigs.ContainsKey(file.Value))
                        File.WriteAllText(file.Value, originalConfigs[file.Value]);
                    else
                        File.Delete(file.Value);
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }
                var directory = Path.GetDirectoryName(file.Value);
                if (!directoriesToDelete.Contains(directory))
                {
                    directoriesToDelete.Add(directory);
                }
                CallRollBack(file.Value);
            }
            foreach (var dir in directoriesToDelete)
            {
                // Only the immediate parents of generated files are considered, so higher
                // ancestors left empty remain on disk.
                if (!directoriesBefore.Contains(dir) && !Directory.GetFileSystemEntries(dir).Any())
                {
                    CallRollBack("Deleting " + dir);
                    Directory.Delete(dir);
                }
            }
        }

        /// <summary>
        /// Does nothing when no rollback handler is attached.
        /// </summary>
        private void CallRollBack(string message)
        {
            if (_onRollBackStep != null)
            {
                _onRollBackStep.Invoke(message);
            }

        }

        public delegate void RollBackStep();
        private Action<string> _onRollBackStep;

        /// <summary>
        /// Handlers receive each rolled-back file path and "Deleting &lt;dir&gt;" messages for
        /// removed folders.
        /// </summary>
        public event Action<string> OnRollback
        {
            add { _onRollBackStep += value; }
            remove { _onRollBackStep -= value; }
        }
    }
}
