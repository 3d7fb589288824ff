/*
 * Turns a folder of text templates into a generated project. ProcessTemplate stores the parameters
 * in the logical call context and adjusts the connection string and license text. It then hands
 * off to processTemplateInternal, which runs each template through the Visual Studio text
 * templating engine, strips marker comments and async constructs as the target framework needs,
 * renames the sample namespace, maps the output path, and writes or merges each file. Every
 * written path is recorded in FilesGenerated, which later drives project item filtering, App_Data
 * inclusion and RollBack. After the files come the storage and log directories, then the .csproj
 * XML rewrite with package references, and for Visual Basic a NuGet restore and an external
 * converter run through ExcecuteCommand. Progress goes out through the OnMessage, OnNpmError and
 * OnRollback events, and directoriesBefore, filled before anything is written, keeps pre-existing
 * top-level folders from being removed by RollBack.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.VisualStudio.TextTemplating;

namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// One instance holds the state of a generation run: FilesGenerated and directoriesBefore are
    /// filled during ProcessTemplate and read afterwards by RollBack. directoriesBefore is never
    /// cleared in this class, so a reused instance keeps the folders remembered by earlier runs.
    /// </summary>
    public class TemplateProcessor
    {
        /// <summary>
        /// Maps a key to the absolute path of each output file. Template outputs are keyed by their
        /// path relative to the sample model (after the namespace rename), while storage and log
        /// files are keyed by their full path. processNewProjectFile looks up project item Include
        /// values here, and RollBack deletes every value. Entries are added with Dictionary.Add, so
        /// a repeated key throws ArgumentException.
        /// </summary>
        public Dictionary<string, string> FilesGenerated = new Dictionary<string, string>();

        /// <summary>
        /// Full paths of the direct subdirectories of ProjectRootFolder that existed before
        /// generation. RollBack compares directory paths against this list by exact string match
        /// and never deletes those listed.
        /// </summary>
        private List<string> directoriesBefore = new List<string>();

        /// <summary>
        /// Name of the empty log file created only when the log directory itself has to be created.
        /// </summary>
        private const string logFileName = "WebDAVlog.txt";

        /// <summary>
        /// Receives every progress and error line, including lines read from child process output
        /// when output is redirected.
        /// </summary>
        public event Action<string> OnMessage;

        /// <summary>
        /// Receives only lines from a child process's standard error, which also go to OnMessage.
        /// </summary>
        public event Action<string> OnNpmError;

        /// <summary>
        /// Raised in RollBack for each generated file path and for each directory about to be
        /// deleted.
        /// </summary>
        public event Action<string> OnRollback;

        /// <summary>
        /// RollBack event.
        /// </summary>
        public event Action OnRollbackFinished;

        public delegate void RollBackStep();

        /// <summary>
        /// Send message event.
        /// </summary>
        /// <param name="message">Message.</param>
        private void logMessage(string message) {
            // With no subscriber the message is dropped; logging never fails the run.
            if (OnMessage != null) {
                OnMessage(message);
            }
        }

        /// <summary>
        /// Send npm error event.
        /// </summary>
        /// <param name="message">Message.</param>
        private void logNpmError(string message) {
            // Same null guard as logMessage; ExcecuteCommand is the only caller, feeding it
            // standard error lines.
            if (OnNpmError != null) {
                OnNpmError(message);
            }
        }

        /// <summary>
        /// Replace extensions of all files from Templates of sample model to real.
        /// </summary>
        /// <param name="filePath">Template file path.</param>
        /// <param name="processingParams">Attributes of generating process.</param>
        /// <returns>Fixed file path.</returns>
        private string fixFilePath(string filePath, ProcessingParams processingParams, ref string content)
        {          
            // Remove directive to convert into lowercase path folders.
            filePath = Regex.Replace(filePath, @"__\w+__\\?", m => "", RegexOptions.Singleline);
           
            // The folder name is read after the directive tokens are removed, so for
            // "out\__x__\Scripts\a.js" the path becomes "out\Scripts\a.js" and folderName is
            // "Scripts". It is taken from the path before any of the moves below, so the
            // AjaxFileBrowser and web.config checks see the template's own folder.
            var folderName = new DirectoryInfo(Path.GetDirectoryName(filePath)).Name;

            // Without a project root only token removal applies: no file is moved, no .aspx page
            // is renamed, and content is left unchanged.
            if (processingParams.ProjectRootFolder == null)
                return filePath;

            // The handler page template is matched by name case-insensitively and moved to the
            // project root under a new name; the .aspx to .html conversion below can still rename
            // it again.
            if ("CalDAVHandlerPage.aspx".Equals(Path.GetFileName(filePath), StringComparison.InvariantCultureIgnoreCase))
            {
                filePath = Path.Combine(processingParams.ProjectRootFolder, "MyCustomHandlerPage.aspx");
            }
            else if (Path.GetExtension(filePath) == ".csproj") // $rootnamespace$.csproj
            {
                // Project templates keep their file name but always land directly in the project
                // root, whatever subfolder they came from.
                filePath = Path.Combine(processingParams.ProjectRootFolder, Path.GetFileName(filePath));
            }

            // AjaxFileBrowser files are flattened into a single AjaxFileBrowser folder under the
            // root, placed inside wwwroot for .NET Core hosting. The separators here are fixed
            // backslashes.
            if (folderName == "AjaxFileBrowser")
            {
                if (processingParams.Hosting == HostingEnvironment.NetCore)
                    filePath = Path.Combine(processingParams.ProjectRootFolder, "wwwroot\\AjaxFileBrowser\\" + Path.GetFileName(filePath));
                else
                    filePath = Path.Combine(processingParams.ProjectRootFolder, "AjaxFileBrowser\\" + Path.GetFileName(filePath));                
            }
            else
            {
                // Because && binds tighter than ||, there are three independent cases, each moved
                // flat into the root: a web.config not in a wwwroot or Views folder; the renamed
                // handler page; or the handler code file when the target is not a web site.
                if (Path.GetFileName(filePath).ToLower() == "web.config" && folderName != "wwwroot" && folderName != "Views" ||
                    Path.GetFileName(filePath) == "MyCustomHandlerPage.aspx" ||
                    !processingParams.IsWebSite && Path.GetFileName(filePath) == "MyCustomHandlerPage.cs")
                    filePath = Path.Combine(processingParams.ProjectRootFolder, Path.GetFileName(filePath));
            }

            // For HttpListener and .NET Core hosting, .aspx pages get an .html extension and their
            // inline server expressions are replaced by fixed underscore tokens. Every ".aspx"
            // text in the page also becomes ".html", so links between pages follow the rename.
            if (Path.GetExtension(filePath).ToLower() == ".aspx" && (processingParams.Hosting == HostingEnvironment.Listener || processingParams.Hosting == HostingEnvironment.NetCore))
            {
                // Rename only file extension.
                filePath = Path.ChangeExtension(filePath, ".html");
                // Replace application path. Listener can host in a sub dir (http://localhost/webdav/).
                // Start path of URL must be without ending slash.
                content = content.Replace("<%=Request.ApplicationPath.TrimEnd('/')%>", "_webDavServerRoot_");
                // Make CustomHandlerPage.aspx hreflink to point to HTML page.
                content = content.Replace(".aspx", ".html");
               

                // Fix CalDavHandlerPage.aspx
                if (processingParams.CalDav || processingParams.CardDav)
                {
                    // These patterns run without Singleline, so ".+" stays on one line but is
                    // greedy. A line such as "<%= a %> x <% foreach AllUserCalendars ... } %>" is
                    // replaced from the first "<%" to the last "} %>" on that line.
                    content = Regex.Replace(content, @"<%=.+\.Version %>", "_webDavServerVersion_", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"<%.+AllUserCalendars.+} %>", "_CALENDARS_", RegexOptions.IgnoreCase);
                    content = Regex.Replace(content, @"<%.+AllUserAddressbooks.+} %>", "_BOOKS_", RegexOptions.IgnoreCase);

                    // Get ApplicationPath value from code behind.
                    content = Regex.Replace(content, @"<%=ApplicationPath %>", "_webDavServerUrl_", RegexOptions.IgnoreCase);
                }
            }
            // The caller receives the edited page content through the ref parameter, so it must
            // write content only after this call.
            return filePath;
        }
        /// <summary>
        /// Runs the whole generation and returns true; every failure path throws instead of
        /// returning false. Files are written first, because storage, logs, project file processing
        /// and the Visual Basic conversion all read what FilesGenerated holds at that point.
        /// </summary>
        private bool processTemplateInternal(ProcessingParams processingParams)
        {
            // Must run before any directory is created, otherwise folders made by this run would
            // look pre-existing and survive RollBack.
            RememberFoldersTree(processingParams);

            // Generation Model source
            string[] extensions = { ".cs", ".resx", ".config", ".csproj", ".html", ".sql", ".aspx", ".bat", ".manifest", ".asax", ".mobileconfig", ".json", ".js", ".css", ".cshtml", ".svg" };
            // Only the listed extensions are treated as templates. Anything under a ClientAppSrc
            // folder is excluded here and copied unprocessed near the end of this method.
            foreach (var file in FileEnumerator.EnumerateDirectory(processingParams.SampleModelPath, extensions).Where(p => !p.Contains($"{Path.DirectorySeparatorChar}ClientAppSrc{Path.DirectorySeparatorChar}")))
            {
                // For VSIX builds in a language other than Visual Basic, project templates are
                // skipped entirely, matching the later condition that skips processNewProjectFile
                // for the same combination.
                if (processingParams.VsixImplementation && processingParams.Language != LanguageType.VisualBasic && Path.GetExtension(file) == ".csproj")
                    continue;

                // A fresh host and engine per template keeps errors and the template file name of
                // one file from leaking into the next.
                var host = new Host();
                var engine = new Engine();
                host.TemplateFile = file;
                // Read the text template.
                string input = File.ReadAllText(host.TemplateFile);
                // Template blocks stored in entity-encoded form ("&lt;#" ... "#&gt;") are turned
                // back into real T4 delimiters so the engine executes them.
                input = input.Replace("&lt;#", "<#").Replace("#&gt;", "#>");
                // Transform the text template.
                string output = engine.ProcessTemplate(input, host);

                // Push errors to console output.
                if (host.Errors.HasErrors)
                {
                    // All engine errors for the file are gathered into one message before the run
                    // is aborted. Files written earlier stay recorded in FilesGenerated, so a
                    // caller can still call RollBack.
                    var errorBuilder = new StringBuilder();
                    foreach (var err in host.Errors)
                    {
                        errorBuilder.AppendLine(err.ToString());
                    }
                    logMessage(string.Format("Errors occurred during processing of template {0}\n {1}", file, errorBuilder));
                    throw new Exception("Template generation failed");
                }

                // Remove empty templates.
                if (string.IsNullOrEmpty(output))
                {
                    // An empty transform result produces no file and no log line; this is how a
                    // template can opt out for a given parameter set.
                    continue;
                }
                
                // Logged only for templates that produced output, after errors have been checked.
                logMessage("Processing " + file);

                // Remove ingnored comments in sample module
                output = Regex.Replace(output, @"\r?\n?(\s*//!)+", m => m.Value.Contains("\n") ? "\r\n" : "", RegexOptions.Singleline);
                output = Regex.Replace(output, string.Format(@"\r?\n?\s*{0}.*?{1}", Regex.Escape("/*!"), Regex.Escape("!*/")), "", RegexOptions.Singleline);
                // Same as the previous step for "<!--!" blocks. The closing text is not escaped,
                // so in the pattern it reads as "!--" followed by any number of '>' characters,
                // and the lazy match ends at the first such run.
                output = Regex.Replace(output, string.Format(@"\r?\n?\s*{0}.*?{1}", Regex.Escape("<!--!"), "!-->*"), "", RegexOptions.Singleline);

                // Remove async methods for .NET 4.0
                if (!processingParams.TargetFramework45OrLater && !processingParams.IsNetCore)
                {
                    // Async stripping applies only when the target is neither .NET Framework 4.5
                    // or later nor .NET Core.
                    output = RemoveAsync(output, Path.GetExtension(file));
                }

                //Remove async using for .NET Core 2.0
                if (!processingParams.IsNetCore || (processingParams.IsNetCore && processingParams.NetCoreVersionNum < 3))
                {
                    // The condition reduces to: not .NET Core, or .NET Core below version 3. In
                    // that case every "await using" becomes a plain "using".
                    output = RemoveAsyncUsing(output);
                }

                if (processingParams.VsixImplementation)
                {
                    // This must run before the namespace replacement below. Afterwards the text no
                    // longer contains the sample namespace, so the ", namespace" suffix could not
                    // be found.
                    output = output.Replace(", GalsaZa.WebDav.Server.SampleModel", "");
                }
                // Change namespace in all files
                output = output.Replace("GalsaZa.WebDav.Server.SampleModel", processingParams.Namespace);

                // Remove comments
                if (processingParams.RemoveExampleComments)
                {
                    // The text is split on both CRLF and LF and rejoined with CRLF only, so files
                    // with LF endings come out with CRLF when comments are removed.
                    List<string> outputSplit = new List<string>(output.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None));
                    // Whole lines carrying the "//$" marker are dropped.
                    outputSplit.RemoveAll(s => s.Contains("//$"));
                    output = String.Join("\r\n", outputSplit.ToArray());
                }

                // Remove directive tokens together with adjacent dots.
                output = Regex.Replace(output, @"\.?__\w+__\.?", m =>
                {
                    // Handles a directive token with optional dots beside it. "A.__x__.B" becomes
                    // "A.B", "A.__x__" becomes "A", and "__x__.B" becomes "B". A token with no dot
                    // on either side is left in place.
                    if (m.Value.StartsWith(".") && m.Value.EndsWith("."))
                        return ".";
                    else if (m.Value.StartsWith(".") || m.Value.EndsWith("."))
                    {
                        return "";
                    }
                    return m.Value;
                }, RegexOptions.Singleline);

                // For Visual Studio versions below 14, the null-conditional operators in
                // CalendarFile.cs are rewritten line by line into NCO lambda calls. This uses only
                // the scanning helpers below; no parsing is done.
                if (file.EndsWith("CalendarFile.cs") && processingParams.VisualStudioVersionNumber < 14)
                {
                    // The file is split on Environment.NewLine and rebuilt with a newline after
                    // every line, so the result gains a trailing newline.
                    var lines = output.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                    var buf = string.Empty;
                    foreach (var line in lines)
                    {
                        int searchPos = 0;
                        int start = 0;
                        string currLine = line;
                        // Handles each "?." on the line in turn. The loop ends for the whole line
                        // at the first "?." that is the last two characters of the line or is
                        // followed by ')', so later occurrences on that line are kept as they are.
                        while (searchPos < currLine.Length && (start = currLine.IndexOf("?.", searchPos)) != -1 && start + 2 < currLine.Length && currLine[start + 2] != ')')
                        {
                            // One past the boundary found scanning backwards, or 0 when no
                            // boundary exists (the helper returns -1). For "x =
                            // sc.RecurrenceRule?.ByDay == null" this is the index of "sc".
                            int index = FindFirstNullConditionalOperatorIndex(currLine, start) + 1;
                            // Continuing that example, the end is the space before "==", so the
                            // expression is "sc.RecurrenceRule?.ByDay". It becomes "(NCO(() =>
                            // sc.RecurrenceRule.ByDay) as DayRule[])".
                            int end = FindLastNullConditionalOperatorIndex(currLine, start, index);
                            // Any further "?." inside the expression is also rewritten by this
                            // single replacement, which is why the next search resumes after it.
                            var replaceString = ReplaceNullConditionalOperator(currLine.Substring(index, end - index));
                            currLine = currLine.Remove(index, end - index).Insert(index, replaceString);
                            // The next search starts right after the replacement, which begins at
                            // index, at or before the "?." position.
                            searchPos = index + replaceString.Length;
                        }
                        // String concatenation per line; CalendarFile.cs is the only file that
                        // goes through this path.
                        buf += currLine + Environment.NewLine;
                    }
                    output = buf;
                }

                // Whitespace-only output is skipped as well, so no file, no FilesGenerated entry
                // and no log line are produced.
                if (output.Trim().Length > 0)
                {
                    // Calculate path to file.
                    string relativeOutputFileName = file.Substring(processingParams.SampleModelPath.Length).Trim('\\', Path.DirectorySeparatorChar);
                    // The sample namespace text in the path is replaced by the project name. A
                    // template named after the sample namespace with ".csproj" therefore becomes
                    // "<ProjectName>.csproj".
                    relativeOutputFileName = relativeOutputFileName.Replace("GalsaZa.WebDav.Server.SampleModel", processingParams.ProjectName);
                    string resultFilePath = Path.Combine(processingParams.OutputDir, relativeOutputFileName);
                    // Change extension.
                    resultFilePath = fixFilePath(resultFilePath, processingParams, ref output);
                    Directory.CreateDirectory(Path.GetDirectoryName(resultFilePath));
                    // Merge configs.
                    if (Path.GetExtension(resultFilePath) == ".config")
                    {
                        // A .config that already exists at the target is merged with the new text
                        // through ConfigMerger rather than overwritten. This covers several
                        // templates mapped to the same root web.config by fixFilePath, as well as
                        // a file that was there before generation.
                        bool isMerge = false;
                        if (File.Exists(resultFilePath))
                        {
                            output = new ConfigMerger().MergeConfig(File.ReadAllText(resultFilePath), output, logMessage);
                            isMerge = true;
                        }
                        // Here the entry is added before writing, unlike the default branch, so a
                        // failing write still leaves the path recorded.
                        FilesGenerated.Add(relativeOutputFileName, resultFilePath);
                        File.WriteAllText(resultFilePath, output);
                        if (isMerge)
                            logMessage("Merged Web.config " + resultFilePath);
                        else
                            logMessage("Generated file " + resultFilePath);
                    }
                    else // default
                    {
                        // In VSIX builds a .mobileconfig goes directly into the project root, and
                        // its key becomes the bare file name rather than the relative path.
                        if (Path.GetExtension(resultFilePath) == ".mobileconfig" && processingParams.VsixImplementation)
                        {
                            relativeOutputFileName = Path.GetFileName(file);
                            resultFilePath = Path.Combine(processingParams.ProjectRootFolder, relativeOutputFileName);
                        }
                        
                        File.WriteAllText(resultFilePath, output);

                        FilesGenerated.Add(relativeOutputFileName, resultFilePath);
                        logMessage("Generated file " + resultFilePath);
                    }
                }
            }

            // Generate storage.
            if (processingParams.GenerateStorage)
            {
                // Database storage is created only outside .NET Core. Db storage on .NET Core does
                // nothing here, and neither does any storage type other than Db and Ntfs.
                if (processingParams.Storage == StorageType.Db && !processingParams.IsNetCore)
                {
                    DatabaseGenerator.GenerateDatabase(processingParams, logMessage);
                }
                else if (processingParams.Storage == StorageType.Ntfs)
                {
                    // Create dir.
                    string storagePath = string.IsNullOrEmpty(processingParams.DavUrlPrefix) ?
                        processingParams.RepositoryPath : 
                        Path.Combine(processingParams.RepositoryPath, processingParams.DavUrlPrefix.Trim('/', '\\'));
                    // Directory.CreateDirectory returns the existing directory when it is already
                    // there, so an existing repository is reused.
                    logMessage("Creating repository directory " + storagePath);
                    DirectoryInfo storageDir = Directory.CreateDirectory(storagePath);
                    
                    if (processingParams.PopulateWithSampleData)
                    {
                        // Populate.
                        logMessage("Populating directory with sample data.");
                        var sourceFolder = Path.Combine(processingParams.SampleModelPath, "Storage");
                        var sourceDirectory = new DirectoryInfo(sourceFolder);
                        // Sample storage content is copied from the model's Storage folder. Every
                        // file then under the storage directory is recorded with its full path,
                        // including files that were there before.
                        sourceDirectory.CopyDirectory(storageDir, true);
                        AddFilesToProjectFromTargetDir(storageDir);
                    }
                }
            }

            // Create logs folder.
            if (string.IsNullOrEmpty(processingParams.LogPath))
                processingParams.LogPath = Path.Combine(processingParams.OutputDir, @"App_Data\WebDav\Logs");

            // The log directory defaults to App_Data\WebDav\Logs under OutputDir when no LogPath
            // is given; that default is written back into processingParams.
            DirectoryInfo logDirectory;
            if (Directory.Exists(processingParams.LogPath))
            {
                logDirectory = new DirectoryInfo(processingParams.LogPath);
            }
            else
            {
                logMessage("Creating log directory: " + processingParams.LogPath);
                logDirectory = Directory.CreateDirectory(processingParams.LogPath);

                // Create log file.
                string logFile = Path.Combine(logDirectory.FullName, logFileName);
                // CreateText opens a writer, and it is closed at once so the empty log file is not
                // left locked.
                File.CreateText(logFile).Close();
            }
            // Every file under the log directory, new or existing, is recorded.
            // IncludeFilesFromAppDataToNewProject can then add App_Data entries for them to the
            // project.
            AddFilesToProjectFromTargetDir(logDirectory);

            // If .NET Core create new csProj file. New csprj file contains new reference to GalsaZa package libraries. For .vb continue use original project.
            // For VSIX project the original project cannot be used to import files. 
            // The list of file must be restored from original generated folder.
            if (!processingParams.VsixImplementation || processingParams.Language == LanguageType.VisualBasic)
            {
                logMessage("Processing project files...");
                // This must come after the storage and log steps, because project item filtering
                // and the App_Data includes read FilesGenerated as it stands now.
                processNewProjectFile(processingParams.ProjectRootFolder, processingParams);
            }

            // Visual Basic path: the generated C# project is restored with NuGet and converted by
            // an external tool, and afterwards the obj folder is removed from the project root.
            if (processingParams.Language == LanguageType.VisualBasic)
            {
                if (processingParams.VsixImplementation)
                {
                    // In VSIX builds a packages.config already in the project root is parked as
                    // packages_temp.config. The generated one is moved in for the restore, and the
                    // original is restored once conversion is done. File.Move throws if OutputDir
                    // has no packages.config.
                    if (File.Exists(Path.Combine(processingParams.ProjectRootFolder, "packages.config")))
                    {
                        File.Move(Path.Combine(processingParams.ProjectRootFolder, "packages.config"), Path.Combine(processingParams.ProjectRootFolder, "packages_temp.config"));
                    }
                    File.Move(Path.Combine(processingParams.OutputDir, "packages.config"), Path.Combine(processingParams.ProjectRootFolder, "packages.config"));
                }

                // Get name for project file.
                string projectFile = FileEnumerator.EnumerateDirectory(processingParams.ProjectRootFolder, new[] { ".csproj" }).FirstOrDefault();
                // Without any .csproj in the root, generation aborts. The logged name is then
                // empty because no project file was found.
                if (string.IsNullOrEmpty(projectFile))
                {
                    logMessage(string.Format("Errors occurred during update of project {0}\n", projectFile));
                    throw new Exception("Project file not found");
                }

                
                // Packages are restored before conversion, and the converter is given the full
                // path of the project.
                RestorePackages(processingParams, projectFile);
                
                projectFile = new FileInfo(projectFile).FullName;
                ConvertFromCommandLine(processingParams, projectFile);

                if (processingParams.VsixImplementation)
                {
                    // Puts the parked packages.config back in place, discarding the one used for
                    // the restore.
                    if (File.Exists(Path.Combine(processingParams.ProjectRootFolder, "packages_temp.config")))
                    {
                        File.Delete(Path.Combine(processingParams.ProjectRootFolder, "packages.config"));
                        File.Move(Path.Combine(processingParams.ProjectRootFolder, "packages_temp.config"), Path.Combine(processingParams.ProjectRootFolder, "packages.config"));
                    }

                    // After conversion the generated C# project is deleted, and FilesGenerated is
                    // replaced by a new dictionary keyed by full paths. Code holding the earlier
                    // dictionary reference does not see this change.
                    File.Delete(Path.Combine(processingParams.ProjectRootFolder, processingParams.ProjectName + ".csproj"));
                    FilesGenerated.Clear();
                    FilesGenerated = FileEnumerator.EnumerateDirectory(processingParams.OutputDir, null).ToDictionary(k => k, v => v);
                    // Adds entries for the AjaxFileBrowser and App_Data\WebDAV trees and the two
                    // handler page files. Add throws if any of these paths were already enumerated
                    // from OutputDir.
                    FileEnumerator.EnumerateDirectory(Path.Combine(processingParams.ProjectRootFolder, "AjaxFileBrowser"), null).ToList().ForEach(s => FilesGenerated.Add(s, s));
                    FileEnumerator.EnumerateDirectory(Path.Combine(processingParams.ProjectRootFolder, "App_Data\\WebDAV"), null).ToList().ForEach(s => FilesGenerated.Add(s, s));
                    FilesGenerated.Add(Path.Combine(processingParams.ProjectRootFolder, "MyCustomHandlerPage.aspx"), Path.Combine(processingParams.ProjectRootFolder, "MyCustomHandlerPage.aspx"));
                    FilesGenerated.Add(Path.Combine(processingParams.ProjectRootFolder, "MyCustomHandlerPage.vb"), Path.Combine(processingParams.ProjectRootFolder, "MyCustomHandlerPage.vb"));
                }

                // The obj folder left by the restore is removed recursively when present.
                string objDir = Path.Combine(processingParams.ProjectRootFolder, "obj");
                if (Directory.Exists(objDir))
                {
                    Directory.Delete(objDir, true);
                }
            }

            // Client app sources are copied only for a custom GET handler without CalDAV or
            // CardDAV, and only if the model has a ClientAppSrc folder. These files skip template
            // processing and are not recorded in FilesGenerated.
            if (processingParams.AddCustomGetHandler && !processingParams.CalDav && !processingParams.CardDav && Directory.Exists(Path.Combine(processingParams.SampleModelPath, "ClientAppSrc")))
            {
                var directory = Path.Combine(processingParams.SampleModelPath, "ClientAppSrc");

                // React and Vue pick their own subfolder. Any other page type copies the whole
                // ClientAppSrc folder.
                switch (processingParams.ClientUIDemoPageType)
                {
                    case ClientUIDemoPageType.ReactJs:
                        directory = Path.Combine(directory, "react-app");
                        break;
                    case ClientUIDemoPageType.VueJs:
                        directory = Path.Combine(directory, "vue-app");
                        break;
                    default:
                        break;
                }

                // The copy goes through a temporary folder that is then renamed to ClientAppSrc.
                // Directory.Move throws if ClientAppSrc already exists in the project root.
                var target = Path.Combine(processingParams.ProjectRootFolder, "ClientAppSrcTemp");
                Directory.CreateDirectory(target);
                new DirectoryInfo(directory).CopyDirectory(new DirectoryInfo(target), true);
                Directory.Move(target, Path.Combine(processingParams.ProjectRootFolder, "ClientAppSrc"));
            }

            return true;
        }

        /// <summary>
        /// Runs the executable at PathToNugetExe with "restore" for the project and an explicit
        /// packages directory. Both paths are quoted to allow spaces, and any nonzero exit code
        /// aborts generation.
        /// </summary>
        private void RestorePackages(ProcessingParams processingParams, string projectFile)
        {
            var arguments = string.Format(@" restore ""{0}"" -PackagesDirectory ""{1}""", projectFile, processingParams.PackagesFolder);
            if (ExcecuteCommand(processingParams.PathToNugetExe, arguments, processingParams) != 0)
            {
                logMessage(string.Format("Errors occurred during restore packages of project {0}\n", projectFile));
                throw new Exception("Project packages restore failed");
            }
        }

        /// <summary>
        /// Runs the converter executable on the project, with output into the project root. A
        /// nonzero exit code is logged and aborts generation.
        /// </summary>
        private void ConvertFromCommandLine(ProcessingParams processingParams, string projectFile)
        {
            var arguments = string.Format(@"-p -i ""{0}"" -o ""{1}""", projectFile, processingParams.ProjectRootFolder);
            if (ExcecuteCommand(processingParams.PathToConverterExe, arguments, processingParams) != 0)
            {
                logMessage(string.Format("Errors occurred during update of project {0}\n", projectFile));
                throw new Exception("Project files update failed");
            }
        }
        /// <summary>
        /// Finds the beginning index of null conditional operator.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        private static int FindFirstNullConditionalOperatorIndex(string line, int startIndex)
        {
            // Scans backwards from just before "?." to the character that ends the expression on
            // the left. That character is a space, a '!', or a '(' directly after '>' (checked
            // only when the index is above 1). A space that belongs to " as " does not end the
            // scan. Returns that index, or -1 when the scan reaches the start of the line.
            // Substring(currIndex, 4) stays in range because the caller ensures the line has at
            // least two characters after "?.".
            int currIndex = startIndex;
            while (-1 < --currIndex)
            {
                if ((line[currIndex] == ' ' || line[currIndex] == '!'
                    || (currIndex > 1 && line[currIndex - 1] == '>' && line[currIndex] == '('))
                    && ((currIndex - 3) < 0 || line.Substring(currIndex - 3, 4) != " as ") && line.Substring(currIndex, 4) != " as ")
                    break;
            }
            return currIndex;
        }

        /// <summary>
        /// Finds the ending index of null conditional operator.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="startSearchPos"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        private static int FindLastNullConditionalOperatorIndex(string line, int startSearchPos, int startIndex)
        {
            // Scans forward from the '?' to the first space not preceded by a comma, or to the end
            // of the line. The comma rule keeps "HasFlag(a, b)" in one expression.
            int currEndIndex = startSearchPos;
            while (line.Length > currEndIndex)
            {
                if (line[currEndIndex] == ' ' && line[currEndIndex-1] != ',')
                   break;
                currEndIndex++;
            }
            // Workaround for missed final brace if cast operator is casted to variable in parentheses 
            if (currEndIndex - 1 > 0 && line[startIndex - 1] == '(' && line[currEndIndex - 1] == ')') currEndIndex--;
            return currEndIndex;
        }

        /// <summary>
        /// Replaces the null conditional operator with appropriate cast operator. This method works only for lonely expressions
        /// like "sc.Start?.Value?.DateVal.Kind" or "endProp?.Value?.DateVal" but not complex expressions in conditional operator for ex.
        /// "(ScheduleComponent == null || sc.Start?.Value?.DateVal.Kind == DateTimeKind.Unspecified)".
        /// </summary>
        /// <param name="expressionQuery">NullConditional expression query.</param>
        /// <returns>Conditional operator replaced with appropriate cast operator.</returns>
        /// <remarks>Use this method only for project generation for .net 4.*. Maintenance needed in far future 
        /// because current approach is very hacky and fragile.</remarks>
        private static string ReplaceNullConditionalOperator(string expressionQuery)
        {
            // Known expressions and the type each is cast to after wrapping. The first key found
            // in enumeration order decides the cast. "endProp?.Value?.DateVal.Kind" also contains
            // "endProp?.Value?.DateVal", and the longer key is listed first.
            var nullConditionalExpressions = new Dictionary<string, string>()
            {
                {"sc.Start?.Value?.DateVal.Kind", "Nullable<DateTimeKind>"},
                {"endProp?.Value?.DateVal.Kind", "Nullable<DateTimeKind>"},
                {"endProp?.Value?.DateVal", "Nullable<DateTime>"},
                {"sc.Start?.Value?.Components.HasFlag", "Nullable<bool>"},
                {"sc.RecurrenceRule?.ByDay", "DayRule[]"},
                {"sc.RecurrenceRule?.ByMonthDay", "short[]"},
                {"sc.RecurrenceRule?.ByMonth", "ushort[]"},
                {"sc.RecurrenceRule?.BySetPos", "short[]"}
            };

            // Expression is not found in dictionary, so it is not cast.
            var temp = string.Format(" NCO(() => {0})", expressionQuery);
            // A key matches when it appears anywhere in the expression, so trailing text such as a
            // ';' ends up inside the lambda. Without a match the result is " NCO(() => expr)" with
            // no cast.
            foreach (var expr in nullConditionalExpressions.Keys)
            {
                if (expressionQuery.IndexOf(expr) != -1)
                {
                    temp = string.Format("(NCO(() => {1}) as {0})", nullConditionalExpressions[expr], expressionQuery);
                    break;
                }
            }

            // Then we don't need to cast value, we only need null check
            return temp
                .Replace("?.Ticks", ".Value.Ticks")
                .Replace("?.", ".");
        }

        /// <summary>
        /// Removes the async functions and methods.
        /// </summary>
        /// <param name="fileContent">Content of the .cs file.</param>
        /// <param name="extension">Extension of removed file.</param>
        /// <returns></returns>
        /// <remarks> Use this method only for project generation for .net 4.0. Maintenance needed in far future 
        /// because current approach is very hacky and fragile. Attention: without semantic analysis method works correctly 
        /// only if Tasks in methods' candidates for removing are located in the end of signature and don't contain generic parameters.</remarks>
        private static string RemoveAsync(string fileContent, string extension)
        {
            //remove namespace, await and async keyword
            fileContent = fileContent.Replace("using System.Threading.Tasks;", "");
            // These are plain substring replacements, so "await " and "async " are removed
            // anywhere in the text, including strings and comments.
            fileContent = fileContent.Replace("await ", "");
            fileContent = fileContent.Replace("async ", "");

            // Characters that may follow "Async" for it to be stripped. In .aspx content only ')'
            // counts, as the existing comment in RenameAsyncFunctions describes.
            char[] allowedCharAfterAsync = { '(', ')', ',', ':', '>', ';', '[', '<' };
            if (extension == ".aspx")
                allowedCharAfterAsync = new[] { ')' };

            // Renaming runs before Task removal. "Task<int> GetAsync<T>(x)" first becomes
            // "Task<int> Get<T>(x)", so RemoveTask sees the generic method form it handles.
            fileContent = RenameAsyncFunctions(fileContent, allowedCharAfterAsync);
            fileContent = RemoveTask(fileContent);

            return fileContent;
        }

        private string RemoveAsyncUsing(string fileContent)
        {
            string keyWord = "await using";
            string newKeyWord = "using";

            // Returns the input unchanged when no "await using" is present; otherwise every
            // occurrence is replaced.
            int pos = fileContent.IndexOf(keyWord, 0);
            if (pos == -1)
                return fileContent;
            fileContent = fileContent.Replace(keyWord, newKeyWord);
            return fileContent;
        }

        /// <summary>
        /// Removes text with "Task" string in whole sample model.
        /// Converts 'Task<T> ResultAsync(signature)' or 'Task ResultAsync(signature)' to 'void Result(signature)'.
        /// </summary>
        /// <param name="fileContent">Content of the .cs file.</param>
        /// <returns></returns>
        /// <remarks>Result signature renaming implementation is similar to removal of angle-bracket. Brackets are deleted starting from the last.</remarks>
        private static string RemoveTask(string fileContent)
        {
            // Walks every "Task" word and rewrites the return type up to the next '('. Nothing
            // checks that the match is a method signature. Each rewrite moves pos past the
            // inserted text.
            string keyWord = "Task";
            int pos = 0;
            while (true)
            {
                pos = fileContent.IndexOf(keyWord, pos);
                if (pos == -1)
                {
                    break;
                }
                // Skips "Task" unless it has whitespace before it and whitespace or '<' after it.
                // This leaves "Tasks", "MyTask" and "Task.Run" untouched.
                if (!char.IsWhiteSpace(fileContent[pos - 1]) || (!char.IsWhiteSpace(fileContent[pos + keyWord.Length])
                    && fileContent[pos + keyWord.Length] != '<'))
                {
                    pos += keyWord.Length;
                    continue;
                }

                // When return a task of tuple parentIndex is the index of last angle bracket, else -1
                var parentIndex = fileContent.IndexOf('(', pos);
                if (parentIndex == -1)
                {
                    break;
                }
                // For a generic method such as "Get<T>(", the search end moves to just before that
                // method's '<', so the type parameter is not taken for the Task result.
                if (fileContent[parentIndex - 1] == '>')
                {
                    parentIndex = fileContent.LastIndexOf('<', parentIndex-1, parentIndex - 1 - pos - keyWord.Length - 1) - 1;
                    if (parentIndex <= 0)
                    {
                        break;
                    }
                }

                var replacementPattern = "void";
                // Looks for a '<' between "Task" and the method name. Without one, "Task Foo("
                // becomes "void Foo(".
                var startResultableIndex = fileContent.IndexOf('<', pos + keyWord.Length, parentIndex - pos - keyWord.Length);
                var resultIndex = pos + keyWord.Length;
                if (startResultableIndex != -1)
                {
                    // Finds the last '>' before the method name, so nested types work. For
                    // "Task<List<int>> Foo(" the span "Task<List<int>>" becomes "List<int>". The
                    // outer brackets are removed from the end, as the summary notes.
                    resultIndex = fileContent.LastIndexOf('>', parentIndex - 1, parentIndex - pos - keyWord.Length) + 1;
                    if (resultIndex <= 0)
                    {
                        break;
                    }
                    replacementPattern = fileContent.Substring(startResultableIndex + 1, resultIndex - startResultableIndex - 2);
                }
                fileContent = fileContent.Remove(pos, resultIndex - pos);
                fileContent = fileContent.Insert(pos, replacementPattern);
                pos += replacementPattern.Length;
            }
            return fileContent;
        }

        /// <summary>
        /// Renames the asynchronous functions and methods.
        /// </summary>
        /// <param name="fileContent">Content of the .cs file.</param>
        /// <param name="allowedCharAfterAsync">Acceptable char following 'Async' after processing.</param>
        /// <returns></returns>
        private static string RenameAsyncFunctions(string fileContent, char[] allowedCharAfterAsync)
        {
            string keyWord = "Async";
            int pos = 0;
            while (true)
            {
                // Removes "Async" where it ends an identifier. "LoadAsync(" becomes "Load(", while
                // "AsyncCallback" is kept because 'C' is not whitespace and not an allowed
                // character.
                pos = fileContent.IndexOf(keyWord, pos);
                if (pos == -1)
                {
                    break;
                }
                pos += keyWord.Length;
                var nextChar = fileContent[pos];
                // Only "Async" followed by whitespace or an allowed character is removed, so
                // identifiers like "AsyncResult" stay as they are. In .aspx content only ')'
                // counts, which limits renaming to references such as "(LoadAsync)".
                if (!char.IsWhiteSpace(nextChar) && Array.IndexOf(allowedCharAfterAsync, nextChar) == -1)
                {
                    continue;
                }
                // After a removal, pos points at the start of the shortened text, and the scan
                // resumes there.
                pos -= keyWord.Length;
                fileContent = fileContent.Remove(pos, keyWord.Length);
            }
            return fileContent;
        }

        /// <summary>
        /// Adds the files to project from target dir.
        /// </summary>
        /// <param name="targetFolder">The target folder.</param>
        private void AddFilesToProjectFromTargetDir(DirectoryInfo targetFolder)
        {
            // Depth-first: files of subdirectories are recorded before the folder's own files,
            // each under its full path as key and value.
            foreach (var folder in targetFolder.GetDirectories())
            {
                // Recursive.
                AddFilesToProjectFromTargetDir(folder);
            }
            
            // Add files.
            foreach (var file in targetFolder.GetFiles())
            {
                FilesGenerated.Add(file.FullName, file.FullName);
            }
        }
        /// <summary>
        /// Remembers the first level folders that existed before generation, so that they are not deleted on rollback.
        /// </summary>
        /// <param name="processingParams"></param>
        private void RememberFoldersTree(ProcessingParams processingParams)
        {
            // Do nothing if the folder does not exist.
            if (!Directory.Exists(processingParams.ProjectRootFolder))
                return;
            // Only direct children are remembered, as full paths built from ProjectRootFolder as
            // given. RollBack matches these strings exactly against the parent folders of
            // generated files.
            directoriesBefore.AddRange(Directory.GetDirectories(processingParams.ProjectRootFolder));
        }

        /// <summary>
        /// Public entry point. It returns the result of processTemplateInternal and lets every
        /// exception propagate to the caller, so "Done" is logged only on success.
        /// </summary>
        public bool ProcessTemplate(ProcessingParams processingParams)
        {
            logMessage("Start");

            // Store parameters in thread as AppDomain is reused when executing from Visual Studio.
            CallContext.LogicalSetData("Params", processingParams);

            // The finally block always clears the call-context slot, even when generation throws,
            // so a later run in the same AppDomain starts without stale parameters.
            try
            {
                // For Db storage under HttpListener hosting, an absolute OutputDir\App_Data path
                // in the connection string is replaced by the |DataDirectory| token. For example,
                // "...=C:\out\App_Data\db.mdf" becomes "...=|DataDirectory|\db.mdf" when OutputDir
                // is "C:\out".
                if (processingParams.Storage == StorageType.Db)
                    if (processingParams.Hosting == HostingEnvironment.Listener)
                        if (processingParams.SqlConnectionString.Contains(processingParams.OutputDir))
                        {
                            processingParams.SqlConnectionString = 
                                processingParams.SqlConnectionString.Replace(Path.Combine(processingParams.OutputDir, "App_Data"), "|DataDirectory|");
                        }

                //Add backslash symbol to as NetCore project generates JSON code in appsettings.json
                if (processingParams.Hosting == HostingEnvironment.NetCore && processingParams.License != null)
                {
                    // The license is embedded inside a JSON string, so each '"' becomes '\"'. For
                    // example, a"b turns into a\"b.
                    processingParams.License = processingParams.License.Replace("\"", "\\\"");
                }

                bool result = processTemplateInternal(processingParams);
                logMessage("Done");
                return result;
            }
            finally
            {
                CallContext.LogicalSetData("Params", null);
            }
        }

        /// <summary>
        /// .NET core version of ProcessSolutionFile. The file extension has changed and the .NET framework version has disappeared from its name.
        /// There is no need to version project files, because you cannot install packages in projects files .NET Core project.
        /// </summary>
        /// <param name="projectDir"></param>
        /// <param name="processingParams"></param>
        private void processNewProjectFile(string projectDir, ProcessingParams processingParams)
        {
            // Remove old version project files.
            var allCsProjFiles = FileEnumerator.EnumerateDirectory(projectDir, new[] { ".csproj" }).ToList();
            // For .NET Core only the project whose path contains "NetCoreSampleModel" is kept,
            // moved to OutputDir as <ProjectName>.csproj. Every other .csproj is deleted, and the
            // XML rewriting below is skipped.
            if (processingParams.Hosting == HostingEnvironment.NetCore)
            {
                foreach (var csProjFile in allCsProjFiles)
                {
                    if (csProjFile.Contains("NetCoreSampleModel"))
                    {
                        File.Move(csProjFile, Path.Combine(processingParams.OutputDir, processingParams.ProjectName + ".csproj"));
                    }
                    //Delete csProj for the .NET Core 2.1 and the inappropriate version
                    else
                    {
                        File.Delete(csProjFile);
                    }
                }
            }
            else
            {
                // Keeps one versioned project and renames it to plain ".csproj", deleting the
                // rest. For 4.5 or later, "Name.4.5.csproj" becomes "Name.csproj". Otherwise a
                // file ending in TargetFramework + ".csproj" is chosen, so "4.0" turns
                // "Name.4.0.csproj" into "Name.csproj".
                foreach (var csProjFile in allCsProjFiles)
                {
                    // Rename appropriate version file to be .csproj.
                    if (processingParams.TargetFramework45OrLater && csProjFile.Contains("4.5"))
                    {
                        var newCsProjFilePath = csProjFile.Replace("4.5.csproj", "csproj");
                        File.Move(csProjFile, newCsProjFilePath);
                    }
                    else if (csProjFile.EndsWith(processingParams.TargetFramework + ".csproj"))
                    {
                        var newCsProjFilePath = csProjFile.Replace(processingParams.TargetFramework + ".csproj", "csproj");
                        File.Move(csProjFile, newCsProjFilePath);
                    }
                    // Remove not appropriate version
                    else
                    {
                        File.Delete(csProjFile);
                    }
                }

                // The directory is enumerated again so that the loop sees the renamed files and
                // not the deleted ones.
                foreach (var csProjFile in FileEnumerator.EnumerateDirectory(projectDir, new[] { ".csproj" }))
                {
                    logMessage("Processing project file " + csProjFile);
                    if (processingParams.VsixImplementation)
                    {
                        // VSIX builds drop ".WebDAVServerImpl" from the namespace throughout the
                        // project text before the XML is loaded.
                        File.WriteAllText(csProjFile, File.ReadAllText(csProjFile).Replace(processingParams.Namespace, processingParams.Namespace.Replace(".WebDAVServerImpl", string.Empty)));
                    }
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.Load(csProjFile);

                    List<XmlElement> projectItems = new List<XmlElement>();
                    XmlNamespaceManager namespaceManager = new XmlNamespaceManager(doc.NameTable);
                    // Project elements are in the MSBuild 2003 namespace, so every XPath uses the
                    // "x" prefix; unqualified names would match nothing.
                    namespaceManager.AddNamespace("x", "http://schemas.microsoft.com/developer/msbuild/2003");
                    projectItems.AddRange(doc.SelectNodes("//x:Compile[@Include]", namespaceManager).Cast<XmlElement>());
                    projectItems.AddRange(doc.SelectNodes("//x:None[@Include]", namespaceManager).Cast<XmlElement>());
                    projectItems.AddRange(doc.SelectNodes("//x:EmbeddedResource[@Include]", namespaceManager).Cast<XmlElement>());
                    projectItems.AddRange(doc.SelectNodes("//x:Content[@Include]", namespaceManager).Cast<XmlElement>());

                    foreach (XmlElement item in projectItems)
                    {
                        // Include values are turned into FilesGenerated keys by switching to the
                        // platform separator. Items with no generated file are removed, except
                        // those under wwwroot or $(SpaRoot).
                        if (!FilesGenerated.ContainsKey(item.GetAttribute("Include").Replace('\\', Path.DirectorySeparatorChar)))
                        {
                            if (item.ParentNode != null && !item.GetAttribute("Include").StartsWith("wwwroot") && !item.GetAttribute("Include").StartsWith("$(SpaRoot)"))
                            {
                                item.ParentNode.RemoveChild(item);
                            }
                        }
                        else
                        {
                            // A generated item's Include is rewritten to the file's actual
                            // location relative to projectDir, using backslashes. For example,
                            // value "C:\out\Src\A.cs" with projectDir "C:\out" gives "Src\A.cs".
                            // This relies on every value starting with projectDir.
                            string relativePath = FilesGenerated[item.GetAttribute("Include").Replace('\\', Path.DirectorySeparatorChar)].Substring(projectDir.Length).Trim('\\', Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '\\');
                            item.SetAttribute("Include", relativePath);
                        }
                    }

                    // App_Data entries are added after the filtering loop. Their Include values
                    // are not FilesGenerated keys, so the loop could otherwise remove them.
                    IncludeFilesFromAppDataToNewProject(doc, processingParams, namespaceManager);

                    // Add library references.
                    foreach (XmlElement libReference in doc.SelectNodes("//x:ProjectReference", namespaceManager))
                    {
                        // Create WebDav server library reference and add it to the required ItemGroup element.
                        XmlElement childNodeWebDav = doc.CreateElement("Reference", "http://schemas.microsoft.com/developer/msbuild/2003");
                        childNodeWebDav.SetAttribute("Include", "GalsaZa.Server");
                        XmlElement genericLibWindowsHintPathElementWebDav = doc.CreateElement("HintPath", "http://schemas.microsoft.com/developer/msbuild/2003");
                        childNodeWebDav.AppendChild(genericLibWindowsHintPathElementWebDav);
                        genericLibWindowsHintPathElementWebDav.InnerText = string.Format(processingParams.BasePackagesPath + @"packages\GalsaZa.Server.{0}\lib\{1}\GalsaZa.Server.dll",
                            processingParams.PackageVersionName,
                            processingParams.PackageTargetFramework);

                        // Create WebDav library reference (this library depends on GalsaZa.Server.dll) and add it to the required ItemGroup element.
                        XmlElement childNodeWebDav2 = doc.CreateElement("Reference", "http://schemas.microsoft.com/developer/msbuild/2003");
                        childNodeWebDav2.SetAttribute("Include", "GalsaZa.WebDAV.Server");
                        XmlElement genericLibWindowsHintPathElementWebDav2 = doc.CreateElement("HintPath", "http://schemas.microsoft.com/developer/msbuild/2003");
                        childNodeWebDav2.AppendChild(genericLibWindowsHintPathElementWebDav2);
                        genericLibWindowsHintPathElementWebDav2.InnerText = string.Format(processingParams.BasePackagesPath + @"packages\GalsaZa.WebDAV.Server.{0}\lib\{1}\GalsaZa.WebDAV.Server.dll",
                            processingParams.PackageVersionName,
                            processingParams.PackageTargetFramework);

                        // The new references go into the same ItemGroup that holds the
                        // ProjectReference being replaced.
                        XmlElement itemGroupElement = (XmlElement)libReference.ParentNode;
                        itemGroupElement.AppendChild(childNodeWebDav2);
                        itemGroupElement.AppendChild(childNodeWebDav);

                        // Create Host server library reference and add it to the required ItemGroup element.
                        string hostRefName = "GalsaZa.Server.Web";
                        // The host assembly depends on hosting: the HttpListener variant for
                        // Listener, and the Web variant for every other hosting type.
                        if (processingParams.Hosting == HostingEnvironment.Listener)
                            hostRefName = "GalsaZa.Server.HttpListener";

                        XmlElement hostChildNode = doc.CreateElement("Reference", "http://schemas.microsoft.com/developer/msbuild/2003");
                        hostChildNode.SetAttribute("Include", hostRefName);
                        XmlElement hostLibWindowsHintPathElement = doc.CreateElement("HintPath", "http://schemas.microsoft.com/developer/msbuild/2003");
                        hostChildNode.AppendChild(hostLibWindowsHintPathElement);
                        hostLibWindowsHintPathElement.InnerText = string.Format(processingParams.BasePackagesPath + @"packages\{0}.{1}\lib\{2}\{0}.dll",
                            hostRefName,
                            processingParams.PackageVersionName,
                            processingParams.PackageTargetFramework);

                        // The parent is captured before RemoveChild, because ParentNode of the
                        // removed reference is null afterwards.
                        XmlElement itemGroupelement = (XmlElement)libReference.ParentNode;
                        // Remove reference to GalsaZa.Server.Library.csproj
                        itemGroupelement.RemoveChild(libReference);
                        // Create reference to the required assemblies.
                        itemGroupelement.AppendChild(hostChildNode);

                        // GSuite and synchronization library references.
                        if (processingParams.GSuite)
                        {
                            // Create GSuite server library reference and add it to the required ItemGroup element.
                            XmlElement childNodeGSuite = doc.CreateElement("Reference", "http://schemas.microsoft.com/developer/msbuild/2003");
                            childNodeGSuite.SetAttribute("Include", "GalsaZa.GSuite.Server");
                            XmlElement genericLibWindowsHintPathElementGSuite = doc.CreateElement("HintPath", "http://schemas.microsoft.com/developer/msbuild/2003");
                            childNodeGSuite.AppendChild(genericLibWindowsHintPathElementGSuite);
                            genericLibWindowsHintPathElementGSuite.InnerText = string.Format(processingParams.BasePackagesPath + @"packages\GalsaZa.GSuite.Server.{0}\lib\{1}\ObviRia.dll",
                                processingParams.PackageVersionName,
                                processingParams.PackageTargetFramework);

                            itemGroupelement.AppendChild(childNodeGSuite);
                        }
                        // This assembly is only added when the synchronization collection option is selected.
                        if (processingParams.SynchronizationCollection)
                        {
                            // Create file system library reference and add it to the required ItemGroup element.
                            XmlElement childNodeFS = doc.CreateElement("Reference", "http://schemas.microsoft.com/developer/msbuild/2003");
                            childNodeFS.SetAttribute("Include", "GalsaZa.FileSystem.Core");
                            XmlElement genericLibWindowsHintPathElementFS = doc.CreateElement("HintPath", "http://schemas.microsoft.com/developer/msbuild/2003");
                            childNodeFS.AppendChild(genericLibWindowsHintPathElementFS);
                            genericLibWindowsHintPathElementFS.InnerText = string.Format(processingParams.BasePackagesPath + @"packages\GalsaZa.FileSystem.Core.{0}\lib\{1}\GalsaZa.FileSystem.Core.dll",
                                processingParams.PackageVersionName,
                                processingParams.PackageTargetFramework);

                            itemGroupelement.AppendChild(childNodeFS);
                        }
                    }

                    // The template must contain UseIISExpress when this runs; a missing element
                    // makes the cast result null, and setting InnerText then throws. The same
                    // holds for TargetFrameworkVersion, OutputType and ProjectGuid below.
                    if (!processingParams.IsVisualStudio2010 && processingParams.Hosting == HostingEnvironment.IIS)
                    {
                        XmlElement useIISExpressNode = (XmlElement)doc.SelectSingleNode("//x:UseIISExpress", namespaceManager);
                        useIISExpressNode.InnerText = "true";
                    }

                    // Update framework version number.
                    XmlElement targetFrameworkVersionNode = (XmlElement)doc.SelectSingleNode("//x:TargetFrameworkVersion", namespaceManager);
                    // The version gets a "v" prefix, so "4.5" is written as "v4.5".
                    targetFrameworkVersionNode.InnerText = "v" + processingParams.TargetFramework;

                    // Set properties in .csproj to enable NTLM authorization in IIS Express.
                    if (processingParams.AuthenticationType.HasFlag(AuthenticationType.Ntlm))
                    {
                        // For NTLM, IIS Express is set to refuse anonymous and allow Windows
                        // authentication. A missing element is created in the first PropertyGroup.
                        XmlElement iisExpressAnonymousAuthentication = (XmlElement)doc.SelectSingleNode("//x:IISExpressAnonymousAuthentication", namespaceManager);
                        // We don't have this element for .Net 3.5, so we create it.
                        if (iisExpressAnonymousAuthentication == null)
                            iisExpressAnonymousAuthentication = (XmlElement)doc.SelectSingleNode("//x:PropertyGroup", namespaceManager).AppendChild(doc.CreateElement("IISExpressAnonymousAuthentication", "http://schemas.microsoft.com/developer/msbuild/2003"));
                        iisExpressAnonymousAuthentication.InnerText = "disabled";

                        XmlElement iisExpressWindowsAuthentication = (XmlElement)doc.SelectSingleNode("//x:IISExpressWindowsAuthentication", namespaceManager);
                        // We don't have this element for .Net 3.5, so we create it.
                        if (iisExpressWindowsAuthentication == null)
                            iisExpressWindowsAuthentication = (XmlElement)doc.SelectSingleNode("//x:PropertyGroup", namespaceManager).AppendChild(doc.CreateElement("IISExpressWindowsAuthentication", "http://schemas.microsoft.com/developer/msbuild/2003"));

                        iisExpressWindowsAuthentication.InnerText = "enabled";
                    }

                    // Update output type.
                    XmlElement outputTypeNode = (XmlElement)doc.SelectSingleNode("//x:OutputType", namespaceManager);
                    // IIS-hosted projects build as a library, and every other hosting type builds
                    // as an executable.
                    outputTypeNode.InnerText = processingParams.Hosting == HostingEnvironment.IIS ? "Library" : "Exe";

                    // Update project guid.
                    XmlElement projectGuidNode = (XmlElement)doc.SelectSingleNode("//x:ProjectGuid", namespaceManager);
                    // Each run writes a new upper-case GUID, so generated projects never share the
                    // template's ProjectGuid.
                    projectGuidNode.InnerText = Guid.NewGuid().ToString().ToUpper();

                    //Update project type guid.
                    XmlElement projectTypeGuids = (XmlElement)doc.SelectSingleNode("//x:ProjectTypeGuids", namespaceManager);
                    // HttpListener projects lose the ProjectTypeGuids element when it exists.
                    if (processingParams.Hosting == HostingEnvironment.Listener && projectTypeGuids != null)
                    {
                        projectTypeGuids.ParentNode.RemoveChild(projectTypeGuids);
                    }

                    // Fix up web project properties.
                    XmlElement webProjectProperties = (XmlElement)doc.SelectSingleNode("//x:WebProjectProperties", namespaceManager);
                    if (!processingParams.IsVisualStudio2010 && webProjectProperties != null && processingParams.Hosting == HostingEnvironment.IIS)
                    {
                        XmlElement element = (XmlElement)webProjectProperties.SelectSingleNode("x:IISUrl", namespaceManager);
                        // IISUrl points at a random local port that had no active TCP listener
                        // when checked, and UseIIS is set to True.
                        if (element != null) element.InnerText = string.Format("http://localhost:{0}/", GetAvailableServerPort());

                        element = (XmlElement)webProjectProperties.SelectSingleNode("x:UseIIS", namespaceManager);
                        if (element != null) element.InnerText = "True";
                    }

                    // Fix up authentication properties.
                    bool isNTLM = processingParams.AuthenticationType.HasFlag(AuthenticationType.Ntlm);
                    // NTLMAuthentication is written for every hosting type whenever
                    // WebProjectProperties exists. The element is created if missing, and its
                    // value is "True" or "False" from the flag.
                    XmlElement webProjectPropertiesElement = (XmlElement)doc.SelectSingleNode("//x:WebProjectProperties", namespaceManager);
                    if (webProjectPropertiesElement != null)
                    {
                        XmlElement ntlmElement = (XmlElement)webProjectPropertiesElement.SelectSingleNode("x:NTLMAuthentication", namespaceManager);
                        if (ntlmElement == null)
                        {
                            ntlmElement = doc.CreateElement("NTLMAuthentication", "http://schemas.microsoft.com/developer/msbuild/2003");
                            webProjectPropertiesElement.AppendChild(ntlmElement);
                        }
                        ntlmElement.InnerText = isNTLM ? "True" : "False";
                    }

                    // The document is saved back over the same project file.
                    doc.Save(csProjFile);
                }
            }
        }

        /// <summary>
        /// Adds the elements for files that are in App_Data folder to new project. As we need to move those files to correct
        /// location.
        /// </summary>
        /// <param name="doc">The XML document.</param>
        /// <param name="processingParams">The processing parameters.</param>
        /// <param name="nsmgr">The NS manager.</param>
        private void IncludeFilesFromAppDataToNewProject(XmlDocument doc, ProcessingParams processingParams, XmlNamespaceManager nsmgr)
        {
            // "[1]" selects the first Content item in each parent, and FirstOrDefault then takes
            // the first in document order. That element is used as the template for every App_Data
            // entry.
            XmlElement firstContentElement = doc.SelectNodes("//x:Content[@Include][1]", nsmgr).Cast<XmlElement>().FirstOrDefault();
            if (firstContentElement != null && firstContentElement.ParentNode != null)
            {
                // Values are compared with backslashes, so only generated files under an App_Data
                // folder qualify.
                foreach (var file in FilesGenerated.Values.Select(x => x.Replace(Path.DirectorySeparatorChar, '\\')).Where(x => x.Contains("\\App_Data\\")))
                {
                    // Files in a DB folder are left out when Db storage is selected.
                    if (file.Contains(@"\DB\") && processingParams.Storage == StorageType.Db)
                    {
                        // Don't include db files if current storage is db.
                        continue;
                    }

                    // The Include runs from "App_Data\" onwards. For example,
                    // "C:\out\App_Data\WebDav\Logs\WebDAVlog.txt" gives
                    // "App_Data\WebDav\Logs\WebDAVlog.txt".
                    string dataFile = file.Substring(file.IndexOf("App_Data\\", StringComparison.InvariantCulture));
                    logMessage("Add file to app_data:" + dataFile);

                    // Clone first element of previous ItemGroup.
                    XmlElement contentElementChild = (XmlElement)firstContentElement.Clone();
                    contentElementChild.SetAttribute("Include", dataFile);
                    firstContentElement.ParentNode.AppendChild(contentElementChild);
                }
            }
            else
            {
                // The project template must have at least one Content item with Include, even when
                // there are no App_Data files to add.
                throw new Exception("There is no any Content element in .csproj template.");
            }

        }

        private int GetAvailableServerPort()
        {
            while (true)
            {
                // Random.Next's upper bound is exclusive, so candidates range from 1030 to 49150.
                // Only active TCP listeners at the moment of the check count as taken.
                int nextPort = new Random().Next(1030, 49151);

                // Check if we already have port allocated.
                bool portAvailable = true;
                IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
                IPEndPoint[] ipEndPoints = ipGlobalProperties.GetActiveTcpListeners();
                foreach (IPEndPoint ipEndPoint in ipEndPoints)
                    if (ipEndPoint.Port == nextPort)
                    {
                        portAvailable = false;
                        break;
                    }

                if (portAvailable)
                    return nextPort;
            }
        }

        /// <summary>
        /// Deletes every file recorded in FilesGenerated and then the emptied folders that held
        /// them. Access-denied and I/O errors on one file are swallowed so the rest are still
        /// attempted; other exceptions stop the rollback.
        /// </summary>
        public void RollBack()
        {
            List<string> dirs = new List<string>();
            // Delete all generated files.
            foreach (var file in FilesGenerated)
            {
                try
                {
                    logMessage(file.Value);
                    FileInfo fileInfo = new FileInfo(file.Value);
                    if (fileInfo.Exists)
                        fileInfo.Delete();
                }
                catch (UnauthorizedAccessException)
                {
                    // Try to delete next file.
                }
                catch (IOException)
                {
                    // Try to delete next file.
                }

                // Make sure we keep a list of directories we have come across.
                string dirPath = Path.GetDirectoryName(file.Value);

                // Parent folders are kept once each, in the order first seen.
                if (!dirs.Contains(dirPath))
                {
                    dirs.Add(dirPath);
                }

                // Raised for every recorded path, whether or not the file existed or could be
                // deleted.
                CallRollBack(file.Value);
            }

            // Delete all empty directories.
            foreach (var dirPath in dirs)
            {
                // Only the direct parent of a generated file is a candidate, never its ancestors.
                // For "C:\p\A\B\x.cs" only "C:\p\A\B" is tried, and "C:\p\A" stays even if it ends
                // up empty. Remembered folders, missing folders and non-empty folders are skipped.
                if (!directoriesBefore.Contains(dirPath) && Directory.Exists(dirPath) && !Directory.GetFileSystemEntries(dirPath).Any())
                {
                    CallRollBack("Deleting " + dirPath);
                    Directory.Delete(dirPath);
                }
            }

            // Raised after all deletions, including when nothing was deleted.
            CallRollbackFinished();
        }

        /// <summary>
        /// Send OnRollbackFinished event.
        /// </summary>
        private void CallRollbackFinished()
        {
            if (OnRollbackFinished != null)
            {
                OnRollbackFinished();
            }
        }

        /// <summary>
        /// Send OnRollback event.
        /// </summary>
        /// <param name="message">Message.</param>
        private void CallRollBack(string message)
        {
            if (OnRollback != null)
                OnRollback(message);
        }
        /// <summary>
        /// Starts a child process, waits for it to exit and returns its exit code; callers treat
        /// any nonzero code as failure.
        /// </summary>
        public int ExcecuteCommand(string command, string arguments, ProcessingParams processingParams)
        {
            // Generate file.
            ProcessStartInfo infoProcess = new ProcessStartInfo(command, arguments);
            // For "cmd" commands the arguments are not put on the command line. They are written
            // as one line to standard input, which needs stdin redirected.
            if (command.StartsWith("cmd", StringComparison.InvariantCultureIgnoreCase))
            {
                // Required to write to process input stream.
                infoProcess = new ProcessStartInfo(command);
                infoProcess.RedirectStandardInput = true;
            }
            // Redirecting any standard stream requires UseShellExecute to be false.
            infoProcess.UseShellExecute = false;

            // Redirect console output for sample generation progress dialog in VSIX.
            if (processingParams.BuildType != default(BuildType))
            {
                infoProcess.CreateNoWindow = true;
                infoProcess.RedirectStandardError = true;
                infoProcess.RedirectStandardOutput = true;
            }

            Process process = new Process();
            process.StartInfo = infoProcess;
            process.Start();

            if (command.StartsWith("cmd", StringComparison.InvariantCultureIgnoreCase))
            {
                // Write to process input stream.
                process.StandardInput.WriteLine(arguments);
            }

            if (processingParams.BuildType != default(BuildType))
            {
                // Handlers are attached before BeginOutputReadLine and BeginErrorReadLine, and no
                // lines are raised before those calls, so none are missed. Each error line goes to
                // both OnMessage and OnNpmError. A null Data value at stream end is passed through
                // as well.
                process.OutputDataReceived += (sender, evt) => logMessage(evt.Data);
                process.ErrorDataReceived += (sender, evt) => logMessage(evt.Data);
                process.ErrorDataReceived += (sender, evt) => logNpmError(evt.Data);
                process.BeginErrorReadLine();
                process.BeginOutputReadLine();
            }

            // Waits without a timeout. The parameterless WaitForExit also waits for the redirected
            // streams to be read to the end before ExitCode is read.
            process.WaitForExit();

            return process.ExitCode;
        }
    }
}
