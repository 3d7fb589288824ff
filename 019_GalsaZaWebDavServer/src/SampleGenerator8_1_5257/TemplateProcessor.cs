using System;
using System.CodeDom.Compiler;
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

namespace GalsaZa.WebDav.Server.SampleGenerator8_1_5257
{
    /// <summary>
    /// Class thet processes all templates
    /// </summary>
    public class TemplateProcessor
    {
        private const string logFileName = "WebDAVlog.txt";

        /// <summary>
        /// Contains all generated files
        /// </summary>
        public Dictionary<string, string> FilesGenerated = new Dictionary<string, string>();

        /// <summary>
        /// Log messages are coming through this event
        /// </summary>
        public event Action<string> OnMessage;

        /// <summary>
        /// Will be called during roll back
        /// </summary>
        public event Action<string> OnRollback;

        /// <summary>
        /// Will be called after roll back finishes
        /// </summary>
        public event Action OnRollbackFinished;

        /// <summary>
        /// Logging delegate that calls OnMessage event
        /// </summary>
        /// <param name="message">Message to log</param>
        private void logMessage(string message)
        {
            // This does nothing when there are no subscribers.
            if (OnMessage != null)
            {
                OnMessage(message);
            }
        }

        /// <summary>
        /// Method that fixes the path to file
        /// and rewrites the file content for some special cases:
        /// web.config, .aspx
        /// </summary>
        /// <param name="filePath">Path to modify</param>
        /// <param name="processingParams">Input parameters</param>
        /// <param name="content">Content of processed file</param>
        /// <returns>Modified file path</returns>
        private string fixFilePath(string filePath, ProcessingParams processingParams, ref string content)
        {
            // remove tokens like __VSTA_131d__
            filePath = Regex.Replace(filePath, @"__\w+__\\?", match => { return "";},
                RegexOptions.Singleline);

            // Gets folder of file being fixed.
            var folder = new DirectoryInfo(Path.GetDirectoryName(filePath)).Name; 

            // If no root folder we no need to put anything.
            if (processingParams.ProjectRootFolder == null)
            {
                // Without a project root the path is returned as is, and the .aspx-to-.html
                // rewrite of the content below is skipped as well.
                return filePath;
            }

            //Output Handler file relative to project root.
            if ("CalDAVHandlerPage.aspx".Equals(Path.GetFileName(filePath), StringComparison.InvariantCultureIgnoreCase))
            {
                // The handler page is written to the root under a new name. The later check on
                // "MyCustomHandlerPage.aspx" and the .aspx rename both act on this new name.
                filePath = Path.Combine(processingParams.ProjectRootFolder, "MyCustomHandlerPage.aspx");
            }
            else if (Path.GetExtension(filePath) == ".csproj")
            {
                filePath = Path.Combine(processingParams.ProjectRootFolder, Path.GetFileName(filePath));
            }

            //AjaxFileBrowser folder output to root.
            if (folder == "AjaxFileBrowser")
            {
                // Output js and css to wwwroot.
                if (processingParams.Hosting == HostingEnvironment.NetCore)
                {
                    filePath = Path.Combine(processingParams.ProjectRootFolder,
                        "wwwroot\\AjaxFileBrowser\\" + Path.GetFileName(filePath));
                }
                else
                {
                    filePath = Path.Combine(processingParams.ProjectRootFolder,
                        "AjaxFileBrowser\\" + Path.GetFileName(filePath));
                }
            }
            else if (Path.GetFileName(filePath).ToLower() == "web.config" &&
                     folder != "wwwroot" && folder != "Views"
                     || Path.GetFileName(filePath) == "MyCustomHandlerPage.aspx"
                     || (!processingParams.IsWebSite && Path.GetFileName(filePath) == "MyCustomHandlerPage.cs")
                )
            {
                // Fix folder locations depedning on whether we are using some WebSite or not.
                // Files web.config and the handler page must be always in project root folder.
                filePath = Path.Combine(processingParams.ProjectRootFolder, Path.GetFileName(filePath));
            }

            // If we are not using Web site aspx pages must be renamed to html.
            if (Path.GetExtension(filePath).ToLower() == ".aspx")
            {
                if (processingParams.Hosting == HostingEnvironment.Listener || processingParams.Hosting == HostingEnvironment.NetCore)
                {
                    filePath = Path.ChangeExtension(filePath, ".html");
                    // This must run before ".aspx" is replaced, because both patterns touch the
                    // same markup.
                    content = content.Replace("<%=Request.ApplicationPath.TrimEnd('/')%>", "_webDavServerRoot_");
                    content = content.Replace(".aspx", ".html");

                    // Replace custom webdav server ASP directives
                    if (processingParams.CalDav || processingParams.CardDav)
                    {
                        // These directives hold server code that a static .html page cannot run,
                        // so they become placeholder tokens.
                        content = Regex.Replace(content,
                            "<%=.+\\.Version %>", "_webDavServerVersion_", RegexOptions.IgnoreCase);

                        content = Regex.Replace(content,
                            "<%.+AllUserCalendars.+} %>", "_CALENDARS_", RegexOptions.IgnoreCase);

                        content = Regex.Replace(content,
                            "<%.+AllUserAddressbooks.+} %>", "_BOOKS_", RegexOptions.IgnoreCase);

                        content = Regex.Replace(content,
                            "<%=ApplicationPath %>", "_webDavServerUrl_", RegexOptions.IgnoreCase);
                    }

                }
            }
            return filePath;
        }

        /// <summary>
        /// Processes all templates in the sample model folder
        /// </summary>
        /// <param name="processingParams">Parameters used for processing</param>
        /// <returns>True if operation succeeded, false otherwise</returns>
        private bool processTemplateInternal(ProcessingParams processingParams)
        {
            // Remember all exist subfodlers and files in project root folder.
            RememberFoldersTree(processingParams);

            // Process VS templates from the source model folder
            string[] extentionsArray = { ".cs", ".resx", ".config", ".csproj", ".html", ".sql", ".aspx", ".bat", ".manifest",".asax", ".mobileconfig", ".json", ".js", ".css", ".cshtml" };

            foreach (string file in FileEnumerator.EnumerateDirectory(processingParams.SampleModelPath, extentionsArray, false))
            {
                // For VSIX we don't need .csproj - it will be created from the template.
                if (processingParams.VsixImplementation && processingParams.Language != LanguageType.VisualBasic &&
                    Path.GetExtension(file) == ".csproj")
                {
                    continue;
                }

                // Instantiate the Template Processing Host
                Host t4Host = new Host();

                Microsoft.VisualStudio.TextTemplating.Engine engine = new Microsoft.VisualStudio.TextTemplating.Engine();
                t4Host.TemplateFile = file;

                // Read in the template
                string templateFile = File.ReadAllText(t4Host.TemplateFile);

                // Support HTML and other end brackets inside 
                templateFile = templateFile.Replace("&lt;#", "<#");

                // Process the template
                var fileContent = engine.ProcessTemplate(templateFile, t4Host);

                // Templates that produce no output are skipped completely, including the error
                // check below.
                if (!string.IsNullOrEmpty(fileContent))
                {
                    logMessage("Processing " + file);

                    // Replace line comments
                    fileContent = Regex.Replace(fileContent, @"\r?\n?(\s*//!)+",
                                                    match => { return match.Value.Contains("\n") ? "\r\n" : ""; },
                                                    RegexOptions.Singleline);

                    // Replace block comments
                    fileContent = Regex.Replace(fileContent, string.Format(@"\r?\n?\s*{0}.*?{1}", "/\\*!", "!\\*/"), "",RegexOptions.Singleline);

                    // Replace html comments contains some code.
                    fileContent = Regex.Replace(fileContent, string.Format(@"\r?\n?\s*{0}.*?{1}", "<!--!", "!-->*"), "", RegexOptions.Singleline);

                    // Remove async/await code for obsolete versions.
                    if (!processingParams.TargetFramework45OrLater)
                    {
                        // Must run before the namespace replacement, because RemoveAsync works on
                        // the raw "Async" and "Task" text.
                        fileContent = RemoveAsync(fileContent, Path.GetExtension(file));
                    }

                    // For VSIX replace namespace name only.
                    if (processingParams.VsixImplementation)
                    {
                        // Runs before the general namespace replacement. Otherwise the ",
                        // …SampleModel" suffix would already have become the new namespace and
                        // would no longer match.
                        fileContent = fileContent.Replace(", GalsaZa.WebDav.Server.SampleModel", "");
                    }

                    // Replace name of namespace
                    fileContent = fileContent.Replace("GalsaZa.WebDav.Server.SampleModel", processingParams.Namespace);

                    if (processingParams.RemoveExampleComments)
                    {
                        // Remove example comments
                        List<string> list = new List<string>(fileContent.Split(new[] { "\r\n" }, StringSplitOptions.None));
                        // Any line that contains "//$" anywhere is removed whole, code included.
                        // Splitting on "\r\n" assumes the template uses Windows line endings.
                        list.RemoveAll(s => s.Contains("//$"));
                        fileContent = String.Join("\r\n", list.ToArray());
                    }

                    // Replace full machine specific tokens (i.e. __VSTA__C64F39F4642F474B929C6DB498124D929723FBED__) with ""
                    // Replace partial tokens with empty match and single character (".Services.__VSTA__*2627.TestController")  => ("Services.TestController"); (".__VSTA__*2627.TestController")  => (".TestController")
                    fileContent = Regex.Replace(fileContent, @"\.?__\w+__\.?", match => { return (match.Value.StartsWith(".") && match.Value.EndsWith(".")) ? "." : ((!match.Value.StartsWith(".") && !match.Value.EndsWith(".")) ? match.Value : ""); },
                                                    RegexOptions.Singleline);

                    // Replace ?. with if works only for clone calendar.
                    if (file.EndsWith("CalendarFile.cs") && processingParams.VisualStudioVersionNumber < 14)
                    {

                        // Only CalendarFile.cs is rewritten this way, and only for Visual Studio
                        // versions below 14.
                        string contentFixed = string.Empty;
                        foreach (var line in fileContent.Split(new[] { Environment.NewLine }, StringSplitOptions.None))
                        {
                            // Find all nullable operators.
                            int startSearch = 0;
                            var lineFixed = line;
                            // Stops at the end of the line, or when no "?." is left, or at "?.)",
                            // which is skipped. Each fixed expression advances the search past the
                            // text that was inserted.
                            while (startSearch < lineFixed.Length && (startSearch = lineFixed.IndexOf("?.", startSearch)) != -1 &&
                                startSearch + 2 < lineFixed.Length && lineFixed[startSearch + 2] != ')')
                            {
                                // The helper returns the delimiter index, or -1 when it walks off
                                // the start of the line. The +1 points at the first character of
                                // the expression, which is 0 in that second case.
                                var startIndex = FindFirstNullConditionalOperatorIndex(lineFixed, startSearch) + 1;
                                var endIndex = FindLastNullConditionalOperatorIndex(lineFixed, startSearch, startIndex);
                                var fixedExpression = ReplaceNullConditionalOperator(lineFixed.Substring(startIndex, endIndex - startIndex));
                                lineFixed = lineFixed.Remove(startIndex, endIndex - startIndex).Insert(startIndex, fixedExpression);
                                startSearch = startIndex + fixedExpression.Length;
                            }

                            // Every line, the last one included, gets Environment.NewLine
                            // appended, so the file always ends with a line break.
                            contentFixed += lineFixed + Environment.NewLine;
                        }

                        fileContent = contentFixed;

                    }

                    // Host errors are checked only after all post-processing. A failed template
                    // aborts the whole run with nothing written for it, but files generated
                    // earlier stay listed in FilesGenerated for RollBack.
                    if (t4Host.Errors.HasErrors)
                    {
                        StringBuilder error = new StringBuilder();
                        foreach (CompilerError e in t4Host.Errors)
                        {
                            error.AppendLine(e.ToString());
                        }

                        logMessage(string.Format("Errors occurred during processing of template {0}\n {1}", file, error));
                        throw new Exception("Template generation failed");
                    }

                    // Output that is empty or only whitespace after comment stripping creates no
                    // file and no FilesGenerated entry.
                    if (fileContent.Trim().Length > 0)
                    {
                        // Calculate relative path of the file
                        string relPath = file.Substring(processingParams.SampleModelPath.Length).Trim(new[] { '\\' });
                        // The key stored in FilesGenerated is this template-relative path with the
                        // project name applied. processNewProjectFile matches .csproj Include
                        // attributes against these keys.
                        relPath = relPath.Replace("GalsaZa.WebDav.Server.SampleModel", processingParams.ProjectName);
                        string output = Path.Combine(processingParams.OutputDir, relPath);

                        // Fix uncommon paths (Useful for Converting File Format for all project files).
                        output = fixFilePath(output, processingParams, ref fileContent);

                        // Ensure proper directory
                        Directory.CreateDirectory(Path.GetDirectoryName(output));

                        // Special case for config - merge existing file if there is one
                        if (Path.GetExtension(output) == ".config")
                        {
                            bool merge = false;
                            if (File.Exists(output))
                            {
                                // Merge existing config with new content
                                fileContent = new ConfigMerger().MergeConfig(File.ReadAllText(output), fileContent,
                                                                             logMessage);
                                merge = true;
                            }

                            // Dictionary.Add throws if two templates map to the same relative
                            // path.
                            FilesGenerated.Add(relPath, output);
                            File.WriteAllText(output, fileContent);
                            if (merge)
                            {
                                logMessage("Merged Web.config " + output);
                            }
                            else
                            {
                                logMessage("Generated file " + output);
                            }
                        }
                        else
                        {
                            if (Path.GetExtension(output) == ".mobileconfig" && processingParams.VsixImplementation)
                            {
                                // For VSIX the .mobileconfig file goes to the project root, and
                                // its key becomes the bare file name instead of the relative path.
                                relPath = Path.GetFileName(file);
                                output = Path.Combine(processingParams.ProjectRootFolder, relPath);
                            }

                            File.WriteAllText(output, fileContent); // Just overwrite others
                            FilesGenerated.Add(relPath, output);
                            logMessage("Generated file " + output);
                        }
                    }
                }
            }

            // Generate database
            if (processingParams.GenerateStorage)
            {
                // A database is generated for SQL storage only when the hosting is not NetCore.
                if (processingParams.Storage == StorageType.Sql && processingParams.Hosting != HostingEnvironment.NetCore)
                {
                    DatabaseGenerator.GenerateDatabase(processingParams, logMessage);
                }

                if (processingParams.Storage == StorageType.Ntfs)
                {
                    // The URL prefix is trimmed of slashes on both ends so it can be combined as a
                    // subfolder. For example, "/DAV/" gives RepositoryPath\DAV.
                    string davRootPath = string.IsNullOrEmpty(processingParams.DavUrlPrefix) ? processingParams.RepositoryPath : Path.Combine(processingParams.RepositoryPath, processingParams.DavUrlPrefix.Trim('/','\\'));

                    logMessage("Creating repository directory " + davRootPath);
                    DirectoryInfo localDirInfo = Directory.CreateDirectory(davRootPath);

                    if (processingParams.PopulateWithSampleData)
                    {
                        logMessage("Populating directory with sample data.");
                        string sourceStorageFolder = Path.Combine(processingParams.SampleModelPath, "Storage");
                        DirectoryInfo sourceDirInfo = new DirectoryInfo(sourceStorageFolder);
                        sourceDirInfo.CopyDirectory(localDirInfo);
                        // Every copied sample file is added to FilesGenerated by full path, so
                        // RollBack deletes them too.
                        AddFilesToProjectFromTargetDir(localDirInfo);
                    }
                }

            }

            // Create log directory if it does not exist.
            if (string.IsNullOrEmpty(processingParams.LogPath))
            {
                // The default log folder sits under the output directory, for example
                // OutputDir\App_Data\WebDav\Logs.
                processingParams.LogPath = Path.Combine(processingParams.OutputDir, @"App_Data\WebDav\Logs");
            }

            DirectoryInfo logDirInfo;
            if (Directory.Exists(processingParams.LogPath))
            {
                logDirInfo = new DirectoryInfo(processingParams.LogPath);
            }
            else
            {
                logMessage("Creating log directory: " + processingParams.LogPath);
                logDirInfo = Directory.CreateDirectory(processingParams.LogPath);

                // Create log file
                string logPath = Path.Combine(logDirInfo.FullName, logFileName);
                // An empty log file is created only when the folder is new. An existing folder is
                // used as it is found.
                File.CreateText(logPath).Close(); // Create empty log file.
            }

            // All files under the log folder are registered, pre-existing ones included. Add
            // throws if a path is already a key.
            AddFilesToProjectFromTargetDir(logDirInfo);

            // For VSIX project file altready added while we're adding files to solution.
            if (!processingParams.VsixImplementation || processingParams.Language == LanguageType.VisualBasic)
            {
                logMessage("Processing project files...");

                // Generate project files only for command line (Project root folder exist).
                processNewProjectFile(processingParams.ProjectRootFolder, processingParams);
            }


            if (processingParams.Language == LanguageType.VisualBasic)
            {
                if (processingParams.VsixImplementation)
                {
                    // Any packages.config already in the root is moved aside, so that the
                    // generated one is used for the restore and the conversion. It is put back
                    // afterwards.
                    if (File.Exists(Path.Combine(processingParams.ProjectRootFolder, "packages.config")))
                    {
                        File.Move(Path.Combine(processingParams.ProjectRootFolder, "packages.config"),
                            Path.Combine(processingParams.ProjectRootFolder, "packages_temp.config"));
                    }

                    File.Move(Path.Combine(processingParams.OutputDir, "packages.config"),Path.Combine(processingParams.ProjectRootFolder, "packages.config"));
                }

                // Convert Project file from C# to VBncNet.
                string destinationProjectFile = FileEnumerator.EnumerateDirectory(processingParams.ProjectRootFolder, new[] { ".csproj" }, false).FirstOrDefault();
                // The conversion needs a .csproj in the root. Without one the run stops here.
                if (string.IsNullOrEmpty(destinationProjectFile))
                {
                    logMessage(string.Format("Errors occurred during update of project {0}\n", destinationProjectFile));
                    throw new Exception("Project file not found");
                }

                // Restore packages for C# project.
                RestorePackages(processingParams, destinationProjectFile);

                // Get full path to the project file.
                string fullDestinationProjectFile = new FileInfo(destinationProjectFile).FullName;
                
                // Convert file from C# to VB.
                ConvertFromCommandLine(processingParams, fullDestinationProjectFile);

                if (processingParams.VsixImplementation)
                {

                    if (File.Exists(Path.Combine(processingParams.ProjectRootFolder, "packages_temp.config")))
                    {
                        // Swaps the project's original packages.config back in place of the
                        // generated one.
                        File.Delete(Path.Combine(processingParams.ProjectRootFolder, "packages.config"));
                        File.Move(Path.Combine(processingParams.ProjectRootFolder, "packages_temp.config"),
                        Path.Combine(processingParams.ProjectRootFolder, "packages.config"));
                    }

                    // Remove .csproj for VS VBNET template & copy / add everything from source folder to destination.
                    File.Delete(Path.Combine(processingParams.ProjectRootFolder, processingParams.ProjectName + ".csproj"));
                    
                    // Add everything to FilesGenerated which is just copy of FilesGenerated from C# version of VSIX implementation.

                    // Remove all outdated files.
                    FilesGenerated.Clear();
                    // After the conversion the whole output tree replaces the tracking list. Each
                    // key equals its full path value, so template-relative keys are no longer
                    // present.
                    FilesGenerated = FileEnumerator.EnumerateDirectory(processingParams.OutputDir, null, false).ToDictionary(k => k, v => v);

                    // Support files in AjaxFileBrowser and App_App but dont mention them in the project file.
                    List<string> list = FileEnumerator.EnumerateDirectory(Path.Combine(processingParams.ProjectRootFolder, "AjaxFileBrowser"), null, false).ToList();
                    // Add throws on a duplicate path. These folders are expected to lie outside
                    // OutputDir, or their files would already be keys.
                    list.ForEach(s => FilesGenerated.Add(s,s));

                    List<string> list1 = FileEnumerator.EnumerateDirectory(Path.Combine(processingParams.ProjectRootFolder, @"App_Data\WebDAV"), null, false).ToList();
                    list1.ForEach(s => FilesGenerated.Add(s, s));

                    // Copy .aspx MyCustomHandlerPage.
                    FilesGenerated.Add(Path.Combine(processingParams.ProjectRootFolder, @"MyCustomHandlerPage.aspx"), Path.Combine(processingParams.ProjectRootFolder, @"MyCustomHandlerPage.aspx"));
                    FilesGenerated.Add(Path.Combine(processingParams.ProjectRootFolder, @"MyCustomHandlerPage.vb"), Path.Combine(processingParams.ProjectRootFolder, @"MyCustomHandlerPage.vb"));
                }
            }
            return true;
        }

        /// <summary>
        /// Restore packages in converted project.
        /// </summary>
        /// <param name="processingParams">Parameters used for processing</param>
        /// <param name="projectFile">Project file</param>
        private void RestorePackages(ProcessingParams processingParams, string projectFile)
        {
            // Restore for new project.
            string arguments = $" restore \"{ projectFile }\" -PackagesDirectory \"{ processingParams.PackagesFolder }\"";
            // A nonzero exit code from the restore tool is treated as failure.
            if (ExcecuteCommand(processingParams.PathToNugetExe, arguments, processingParams) != 0)
            {
                logMessage(string.Format("Errors occurred during restore packages of project {0}\n", projectFile));
                throw new Exception("Project packages restore failed");
            }
        }

        /// <summary>
        /// Convert from C# to VB project.
        /// </summary>
        /// <param name="processingParams">Parameters used for processing</param>
        /// <param name="projectFile">Project file</param>
        private void ConvertFromCommandLine(ProcessingParams processingParams, string projectFile)
        {
            // Convert file.
            string arguments = $"-p -i \"{ projectFile }\" -o \"{ processingParams.ProjectRootFolder }\"";
            if (ExcecuteCommand(processingParams.PathToConverterExe, arguments, processingParams) != 0)
            {
                logMessage(string.Format("Errors occurred during update of project {0}\n", projectFile));
                throw new Exception("Project files update failed");
            }
        }

        /// <summary>
        /// Finds the first index of the null conditional operator in a VB/C# code expression.
        /// </summary>
        /// <param name="line">String with a line of code.</param>
        /// <param name="startIndex">The start index.</param>
        /// <returns>Index of the first character of the operator.</returns>
        private static int FindFirstNullConditionalOperatorIndex(string line, int startIndex)
        {
            // Walks backward from the "?." to the nearest space, "!", or "(" that directly follows
            // ">". A space that is part of " as " does not count as a delimiter. The index of the
            // delimiter is returned, or -1 if there is none.
            for (startIndex = startIndex; startIndex >= 0; startIndex--)
            {
                if (line[startIndex] == ' ' || line[startIndex] == '!' ||
                    (startIndex > 1 && line[startIndex - 1] == '>' && line[startIndex] == '('))
                {
                    if ((startIndex - 3 < 0 || line.Substring(startIndex - 3, 4) != " as ") && line.Substring(startIndex, 4) != " as ")
                    {
                        break;
                    }
                }
            }
            return startIndex;
        }

        /// <summary>
        /// Finds the last index of the null conditional operator in a VB/C# code expression.
        /// </summary>
        /// <param name="line">String with a line of code.</param>
        /// <param name="startSearchPos">Operator position.</param>
        /// <param name="startIndex">The start index.</param>
        /// <returns>Index of the last character of the operator.</returns>
        private static int FindLastNullConditionalOperatorIndex(string line, int startSearchPos, int startIndex)
        {
            for (startSearchPos = startSearchPos; line.Length > startSearchPos; startSearchPos++)
            {
                // The expression ends at the first space that does not follow a comma, so "f(a,
                // b)" stays together.
                if (line[startSearchPos] == ' ' && line[startSearchPos - 1] != ',')
                {
                    break;
                }
            }

            // If the expression opened right after "(", a closing ")" just before the end belongs
            // to that outer call and is left out.
            if (startSearchPos - 1 > 0 && line[startIndex - 1] == '(' && line[startSearchPos - 1] == ')')
            {
                startSearchPos--;
            }

            return startSearchPos;
        }

        /// <summary>
        /// Replaces null conditional operator with casting to Nullable type since this operator is supported only by Roslyn compiler.
        /// </summary>
        /// <param name="expressionQuery">Expression query to change.</param>
        /// <returns>Expression query with removed null conditional operator.</returns>
        private static string ReplaceNullConditionalOperator(string expressionQuery)
        {
            // These expressions produce value types or arrays, so the lambda result gets an
            // explicit "as" cast. Any other expression is wrapped without a cast.
            Dictionary<string, string> knownTypes = new Dictionary<string, string>
            {
                { "sc.Start?.Value?.DateVal.Kind", "Nullable<DateTimeKind>" },
                { "endProp?.Value?.DateVal.Kind", "Nullable<DateTimeKind>"},
                { "endProp?.Value?.DateVal", "Nullable<DateTime>"},
                { "sc.Start?.Value?.Components.HasFlag", "Nullable<bool>"},
                { "sc.RecurrenceRule?.ByDay", "DayRule[]"},
                { "sc.RecurrenceRule?.ByMonthDay", "short[]"},
                { "sc.RecurrenceRule?.ByMonth", "ushort[]"},
                { "sc.RecurrenceRule?.BySetPos", "short[]"},
            };

            string un = $" NCO(() => {expressionQuery})";

            foreach (var key in knownTypes.Keys)
            {
                if (expressionQuery.IndexOf(key) != -1)
                {
                    // Only the first matching key is used. Longer keys come before their shorter
                    // prefixes, so "endProp?.Value?.DateVal.Kind" wins over
                    // "endProp?.Value?.DateVal".
                    un = $"(NCO(() => {expressionQuery}) as {knownTypes[key]})";
                    break;
                }
            }

            // Example: "sc.RecurrenceRule?.ByDay" becomes "(NCO(() => sc.RecurrenceRule.ByDay) as
            // DayRule[])". Here "?.Ticks" becomes ".Value.Ticks" to unwrap the nullable first.
            return un.Replace("?.Ticks", ".Value.Ticks").Replace("?.", ".");
        }

        #region Remove Async code for obsolete .Net

        /// <summary>
        /// Removes async/await code from C# template file.
        /// Will be removed after removing support of obsolete .Net versions
        /// </summary>
        /// <param name="fileContent">File content withh async/await code</param>
        /// <returns>Content without async/await code</returns>
        private static string RemoveAsync(string fileContent, string extension)
        {
            fileContent = fileContent.Replace("using System.Threading.Tasks;", "");
            // These are plain text replacements. Any "await " or "async " in strings or comments
            // is removed as well.
            fileContent = fileContent.Replace("await ", "");
            fileContent = fileContent.Replace("async ", "");
            char[] allowedCharAfterAsync;
            if (extension == ".aspx")
            {
                // In .aspx files a suffix is removed only before ")" or whitespace, which leaves
                // attribute values such as page flags untouched.
                allowedCharAfterAsync = new[] { ')' };
            }
            else
            {
                allowedCharAfterAsync = new[] { '(', ')', ',', ':', '>', ';', '[', '<' };
            }

            // Method names lose their "Async" suffix. Task return types are then rewritten to
            // plain types by RemoveTask.
            fileContent = RenameAsyncFunctions(fileContent, allowedCharAfterAsync);
            fileContent = RemoveTask(fileContent);
            return fileContent;
        }

        private static string RenameAsyncFunctions(string fileContent, char[] allowedCharAfterAsync)
        {
            string objToFind = "Async";
            int startIndex = 0;
            int index;
            while ((index = fileContent.IndexOf(objToFind, startIndex)) != -1)
            {
                startIndex = index + objToFind.Length;
                // "Async" is removed only when followed by whitespace or an allowed character. For
                // example, "GetAsync(" becomes "Get(", while "AsyncResult" is kept.
                char charAfterAsync = fileContent[(index + objToFind.Length)];
                if (!char.IsWhiteSpace(charAfterAsync))
                {
                    if (Array.IndexOf<char>(allowedCharAfterAsync, charAfterAsync) == -1)
                    {
                        continue;
                    }
                }
                // The text is shortened here but startIndex is not moved back. The next search may
                // start up to five characters further on than the new text needs.
                fileContent = fileContent.Remove(index, objToFind.Length);
            }

            return fileContent;
        }

        private static string RemoveTask(string fileContent)
        {
            string objToFind = "Task";
            int startIndex = 0;
            while (true)
            {
                int index = fileContent.IndexOf(objToFind, startIndex);
                if (index == -1)
                {
                    break;
                }

                // Only a standalone "Task", with whitespace before it and whitespace or "<" after
                // it, is treated as a return type. "Tasks" and "MyTask" are skipped.
                if (!(char.IsWhiteSpace(fileContent[index - 1]) &&
                    (char.IsWhiteSpace(fileContent[index + objToFind.Length]) || fileContent[index + objToFind.Length] == '<')))
                {
                    startIndex = index + objToFind.Length;
                    continue;
                }

                // The first "(" after "Task" is taken as the start of the method's parameter list.
                int rightParanthesis = fileContent.IndexOf('(', index);
                if (rightParanthesis == -1)
                {
                    break;
                }

                if (fileContent[rightParanthesis - 1] == '>')
                {
                    // For a generic method such as "Task<int> Get<T>(", the bound is moved back to
                    // before the method's own "<", so "<T>" is not taken for the return type.
                    rightParanthesis = fileContent.LastIndexOf('<', rightParanthesis - 1, rightParanthesis - 1 - index - objToFind.Length - 1) - 1;
                    if (rightParanthesis <= 0)
                    {
                        break;
                    }
                }

                string returnType = "void";
                int openAngleBracket = fileContent.IndexOf('<', index + objToFind.Length, rightParanthesis - index - objToFind.Length);
                int lastChatAfterTask = index + objToFind.Length;
                if (openAngleBracket != -1)
                {
                    // Finds the ">" that closes "Task<…>" within the span before the parameter
                    // list. The +1 makes the cut include it.
                    lastChatAfterTask = (fileContent.LastIndexOf('>', rightParanthesis - 1, rightParanthesis - index - objToFind.Length) + 1);
                    if (lastChatAfterTask <= 0)
                    {
                        break;
                    }
                    // The type argument is taken without its brackets. For example,
                    // "Task<List<int>> Load(" becomes "List<int> Load(", and a plain "Task Run("
                    // becomes "void Run(".
                    returnType = fileContent.Substring(openAngleBracket + 1, lastChatAfterTask - openAngleBracket - 2);
                }

                fileContent = fileContent.Remove(index, lastChatAfterTask - index);
                fileContent = fileContent.Insert(index, returnType);
                startIndex = index + returnType.Length;
            }

            return fileContent;
        }
        #endregion

        /// <summary>
        /// Adds all files from output directory to new generated project.
        /// </summary>
        /// <param name="targetFolder">Target destination directory.</param>
        private void AddFilesToProjectFromTargetDir(DirectoryInfo targetFolder)
        {
            // Recurses depth-first, so every file in the tree is registered by its full path. Add
            // throws if a path is already tracked.
            foreach (DirectoryInfo subDir in targetFolder.GetDirectories())
            {
                AddFilesToProjectFromTargetDir(subDir);
            }
            foreach (FileInfo file in targetFolder.GetFiles())
            {
                 FilesGenerated.Add(file.FullName, file.FullName);
            }
        }

        /// <summary>
        /// Remember all exist subfodlers and files in the project root folder.
        /// Used to skip them during roll back cleanup.
        /// </summary>
        /// <param name="processingParams"></param>
        private void RememberFoldersTree(ProcessingParams processingParams)
        {
            // Nothing is recorded when the root folder does not exist yet, so RollBack may then
            // delete any folder it leaves empty.
            if (!Directory.Exists(processingParams.ProjectRootFolder))
            {
                return;
            }

            // Only immediate subfolders of the root are recorded, as full paths. Deeper folders
            // that existed before are not protected from the empty-folder cleanup.
            directoriesBefore.AddRange(Directory.GetDirectories(
                processingParams.ProjectRootFolder));
        }

        /// <summary>
        /// Public method to call the template processing
        /// </summary>
        /// <param name="processingParams">Parameters used for processing</param>
        /// <returns>True on success</returns>
        public bool ProcessTemplate(ProcessingParams processingParams)
        {
            // Logging for detailed errors
            logMessage("Start");

            // Make the parameters used for processing accessible to template code
            CallContext.LogicalSetData("Params", processingParams);

            // Attempt processing
            try
            {
                // Make DB path relative if possible
                if (processingParams.Storage == StorageType.Sql && processingParams.Hosting == HostingEnvironment.Listener && processingParams.SqlConnectionString.Contains(processingParams.OutputDir))
                {
                    // A database path under OutputDir\App_Data is replaced with "|DataDirectory|",
                    // so the generated connection string is not tied to this machine's path.
                    processingParams.SqlConnectionString = processingParams.SqlConnectionString.Replace(Path.Combine(processingParams.OutputDir, "App_Data"), "|DataDirectory|");
                }

                if (processingParams.Hosting == HostingEnvironment.NetCore && processingParams.License != null)
                {
                    // Double quotes are backslash-escaped so the value can sit inside a
                    // double-quoted string in the generated NetCore output.
                    processingParams.License = processingParams.License.Replace("\"", "\\\"");
                }

                // Exceptions from processing are not caught here. They reach the caller after the
                // finally block clears the context data.
                var result = processTemplateInternal(processingParams);

                logMessage("Done");

                return result;
            }
            finally
            {
                // Clean the parameters (not thread-safe to keep it)
                CallContext.LogicalSetData("Params", null);
            }
        }

        /// <summary>
        /// Processes project file for specific hosting environment
        /// </summary>
        /// <param name="projectDir">Directory that contains project files - after generation</param>
        /// <param name="processingParams">Parameters used to generate the sample</param>
        private void processNewProjectFile(string projectDir, ProcessingParams processingParams)
        {
            // We don't need old project files
            List<string> allProjects = FileEnumerator.EnumerateDirectory(projectDir, new[] { ".csproj" }, false).ToList();
            // For NetCore only the "NetCoreSampleModel" project survives. It is renamed after the
            // project and moved to OutputDir, and all other .csproj files are deleted.
            if (processingParams.Hosting == HostingEnvironment.NetCore)
            {
                foreach (var item in allProjects)
                {
                    if (item.Contains("NetCoreSampleModel"))
                    {
                        // File.Move throws if the target already exists.
                        File.Move(item, Path.Combine(processingParams.OutputDir, processingParams.ProjectName + ".csproj"));
                    }
                    else
                    {
                        File.Delete(item);
                    }
                }
            }
            else
            {
                foreach (var item in allProjects)
                {
                    // Variant files are renamed to the plain name. For example, "X.4.5.csproj"
                    // becomes "X.csproj", and any .csproj that matches no variant is deleted.
                    if (processingParams.TargetFramework45OrLater && item.Contains("4.5"))
                    {
                        // get name without .4.5
                        var newFile = item.Replace("4.5.csproj", "csproj");

                        File.Move(item, newFile);
                        continue;

                    }
                    
                    if (item.EndsWith(processingParams.TargetFramework + ".csproj"))
                    {
                        // get name without target
                        var newFile = item.Replace(processingParams.TargetFramework + ".csproj", "csproj");

                        File.Move(item, newFile);
                        continue;

                    }

                    File.Delete(item);
                }

                foreach (string file in FileEnumerator.EnumerateDirectory(projectDir, new[] { ".csproj" }, false))
                {
                    logMessage("Processing project file " + file);

                    if (processingParams.VsixImplementation)
                    {
                        // For VSIX the ".WebDAVServerImpl" part is removed from the namespace
                        // everywhere in the project file before it is parsed as XML.
                        File.WriteAllText(file, File.ReadAllText(file).Replace(processingParams.Namespace, processingParams.Namespace.Replace(".WebDAVServerImpl", string.Empty)));
                    }

                    XmlDocument doc = new XmlDocument();
                    doc.Load(file);

                    List<XmlElement> allNodes = new List<XmlElement>();
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                    nsmgr.AddNamespace("x", "http://schemas.microsoft.com/developer/msbuild/2003");
                    allNodes.AddRange(doc.SelectNodes("//x:Compile[@Include]", nsmgr).Cast<XmlElement>());
                    allNodes.AddRange(doc.SelectNodes("//x:None[@Include]", nsmgr).Cast<XmlElement>());
                    allNodes.AddRange(doc.SelectNodes("//x:EmbeddedResource[@Include]", nsmgr).Cast<XmlElement>());
                    allNodes.AddRange(doc.SelectNodes("//x:Content[@Include]", nsmgr).Cast<XmlElement>());

                    foreach (var item in allNodes)
                    {
                        // Entries whose Include is not a FilesGenerated key were not generated and
                        // are dropped. The exception is entries under wwwroot, which are kept.
                        if (!FilesGenerated.ContainsKey(item.GetAttribute("Include")))
                        {
                            // This file was not geneated so must be removed from project
                            if (item.ParentNode != null && !item.GetAttribute("Include").StartsWith("wwwroot"))
                            {
                                item.ParentNode.RemoveChild(item);
                            }
                            continue;
                        }

                        // Include is rewritten to the output path relative to projectDir. This
                        // follows any move made by fixFilePath.
                        var relpath = FilesGenerated[item.GetAttribute("Include")].Substring(projectDir.Length).Trim(new[] { '\\' });
                        item.SetAttribute("Include", relpath);
                    }

                    IncludeFilesFromAppDataToNewProject(doc, processingParams, nsmgr);

                    // Each ProjectReference is replaced by two dll References: the core library
                    // and a hosting-specific one. Both point into the packages folder, with the
                    // given version and framework.
                    foreach (XmlElement item in doc.SelectNodes("//x:ProjectReference", nsmgr))
                    {
                        // change .csproj reference to dll
                        XmlElement reference = doc.CreateElement("Reference", "http://schemas.microsoft.com/developer/msbuild/2003");
                        reference.SetAttribute("Include", "GalsaZa.WebDAV.Server");
                        XmlElement path = doc.CreateElement("HintPath", "http://schemas.microsoft.com/developer/msbuild/2003");
                        reference.AppendChild(path);
                        path.InnerText = $"..\\packages\\GalsaZa.WebDAV.Server.{ processingParams.PackageVersionName }\\lib\\{ processingParams.PackageTargetFramework }\\GalsaZa.WebDAV.Server.dll";

                        XmlElement parent = (XmlElement)item.ParentNode;
                        parent.AppendChild(reference);

                        // Depending on the hosting model, either HttpListener (Exe) or .Web (Web App) dll is used
                        string dllLib = "GalsaZa.WebDAV.Server.Web";
                        if (processingParams.Hosting == HostingEnvironment.Listener)
                        {
                            dllLib = "GalsaZa.WebDAV.Server.HttpListener";
                        }
                        // change .csproj reference to dll
                        XmlElement reference2 = doc.CreateElement("Reference", "http://schemas.microsoft.com/developer/msbuild/2003");
                        reference2.SetAttribute("Include", dllLib);
                        XmlElement path2 = doc.CreateElement("HintPath", "http://schemas.microsoft.com/developer/msbuild/2003");
                        reference2.AppendChild(path2);
                        path2.InnerText = $"..\\packages\\{ dllLib }.{ processingParams.PackageVersionName }\\lib\\{ processingParams.PackageTargetFramework }\\{ dllLib }.dll";

                        XmlElement parent2 = (XmlElement)item.ParentNode;
                        // The original node is removed only after its parent has been captured for
                        // both appends.
                        parent2.RemoveChild(item);
                        parent2.AppendChild(reference2);
                    }

                    if (!processingParams.IsVisualStudio2010 && processingParams.Hosting == HostingEnvironment.Web)
                    {
                        // Always use IIS express 
                        XmlElement useIISExpress = (XmlElement) doc.SelectSingleNode("//x:UseIISExpress", nsmgr);
                        useIISExpress.InnerText = "true";
                    }

                    XmlElement targetFrameworkElement = (XmlElement) doc.SelectSingleNode("//x:TargetFrameworkVersion", nsmgr);

                    targetFrameworkElement.InnerText = $"v{ processingParams.TargetFramework }";

                    // Make IIS-specific actions automatically if NTLM is enabled - 
                    // disable anonymous and enable Windows authentication in IIS express
                    if (processingParams.AuthenticationType.HasFlag(AuthenticationType.Ntlm))
                    {
                        XmlElement ae = (XmlElement) doc.SelectSingleNode("//x:IISExpressAnonymousAuthentication", nsmgr);
                        if (ae == null)
                        {

                            ae = (XmlElement)((XmlElement)doc.SelectSingleNode("//x:PropertyGroup", nsmgr)).AppendChild(doc.CreateElement("IISExpressAnonymousAuthentication", "http://schemas.microsoft.com/developer/msbuild/2003"));
                        }
                        ae.InnerText = "disabled";
                        XmlElement we = (XmlElement) doc.SelectSingleNode("//x:IISExpressWindowsAuthentication", nsmgr);
                        if (we == null)
                        {
                            we = (XmlElement)((XmlElement)doc.SelectSingleNode("//x:PropertyGroup", nsmgr)).AppendChild(doc.CreateElement("IISExpressWindowsAuthentication", "http://schemas.microsoft.com/developer/msbuild/2003"));
                        }
                        we.InnerText = "enabled";
                    }

                    // Do the hosting-specific adjustments
                    XmlElement outputType = (XmlElement) doc.SelectSingleNode("//x:OutputType", nsmgr);
                    // Web hosting builds a Library. Listener and NetCore builds produce an Exe.
                    outputType.InnerText = (processingParams.Hosting == HostingEnvironment.Web) ? "Library" : "Exe";

                    // Set new project GUID, if based on the template (otherwise VS rejects it)
                    XmlElement projectGuid = (XmlElement)doc.SelectSingleNode("//x:ProjectGuid", nsmgr);
                    // A fresh upper-case GUID is set for each generated project, so two samples
                    // never share a project identity.
                    projectGuid.InnerText = Guid.NewGuid().ToString().ToUpper();


                    XmlElement projectTypeGuids = (XmlElement)doc.SelectSingleNode("//x:ProjectTypeGuids", nsmgr);
                    if (processingParams.Hosting == HostingEnvironment.Listener && projectTypeGuids != null)
                    {
                        // Type GUIDs mark a web project, so they are removed for Listener hosting.
                        projectTypeGuids.ParentNode.RemoveChild(projectTypeGuids);
                    }

                    // Configure IIS settings
                    XmlElement webProjectProperties = (XmlElement)doc.SelectSingleNode("//x:WebProjectProperties", nsmgr);
                    if (!processingParams.IsVisualStudio2010
                        && webProjectProperties != null
                        && processingParams.Hosting == HostingEnvironment.Web)
                    {
                        XmlElement iisUrl = (XmlElement)webProjectProperties.SelectSingleNode("x:IISUrl", nsmgr);
                        if (iisUrl != null)
                        {
                            // IIS Express gets a random port that is free at generation time. The
                            // port is not reserved, so it can still be taken before the project
                            // runs.
                            iisUrl.InnerText = string.Format("http://localhost:{0}/", GetAvailableServerPort());
                        }

                        XmlElement useIIS = (XmlElement)webProjectProperties.SelectSingleNode("x:UseIIS", nsmgr);
                        if (useIIS != null)
                        {
                            useIIS.InnerText = "True";
                        }
                    }


                    bool ntlmAuthentication = processingParams.AuthenticationType.HasFlag(AuthenticationType.Ntlm);

                    if (webProjectProperties != null)
                    {
                        XmlElement ntlm = (XmlElement) webProjectProperties.SelectSingleNode("x:NTLMAuthentication", nsmgr);
                        if (ntlm == null)
                        {
                            ntlm = doc.CreateElement("NTLMAuthentication", "http://schemas.microsoft.com/developer/msbuild/2003");
                            webProjectProperties.AppendChild(ntlm);
                        }
                        // The NTLM flag is always written when WebProjectProperties exists,
                        // created if missing, as "True" or "False".
                        ntlm.InnerText = ntlmAuthentication ? "True" : "False";

                    }

                    // Save project file.
                    doc.Save(file);
                }
            }
        }

        /// <summary>
        /// Includes files under AppData folder in the new project as noned by visual stuio temlate
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="processingParams"></param>
        /// <param name="nsmgr"></param>
        private void IncludeFilesFromAppDataToNewProject(XmlDocument doc, ProcessingParams processingParams,
            XmlNamespaceManager nsmgr)
        {
            // Create a list of files registered in the project file.
            List<string> registredFiles = FilesGenerated.Values.Where(x => x.Contains(@"\App_Data\")).ToList();
            // The first Content item serves as a cloning template, so new entries keep its element
            // name and namespace.
            XmlElement contentItem = doc.SelectNodes("//x:Content[@Include][1]", nsmgr).Cast<XmlElement>().FirstOrDefault();
            if (contentItem != null && contentItem.ParentNode != null)
            {
                // Add missing files
                foreach (string file in registredFiles)
                {
                    // Dont add DB files.
                    if (file.Contains(@"\DB\") && processingParams.Storage == StorageType.Sql)
                    {
                        continue;
                    }
                    // The Include path starts at "App_Data\". For example,
                    // "C:\out\App_Data\WebDav\Logs\a.txt" gives "App_Data\WebDav\Logs\a.txt".
                    var relPath = file.Substring(file.IndexOf(@"App_Data\", StringComparison.InvariantCulture));
                    logMessage("Add file to app_data:" + relPath); // To mention that generator support this process.
                                                                       // clone node to avoid loading project element
                    XmlElement newAppDataItem = (XmlElement)contentItem.Clone();
                    newAppDataItem.SetAttribute("Include", relPath);
                    contentItem.ParentNode.AppendChild(newAppDataItem);
                }
            }
            else
            {
                // A template without any Content element cannot be extended, so generation fails.
                throw new Exception("There is no any Content element in .csproj template.");
            }
        }

        private int GetAvailableServerPort()
        {
            int port;
            do
            {
                // Next's upper bound is exclusive, so the port is in 1030–49150. The loop repeats
                // until the port matches no active TCP listener.
                port = new Random().Next(1030, 49151);
                bool isAvailable = true;

                IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
                IPEndPoint[] tcpConnInfoArray = ipGlobalProperties.GetActiveTcpListeners();
                foreach (IPEndPoint endPoint in tcpConnInfoArray)
                {
                    if (endPoint.Port == port)
                    {
                        isAvailable = false;
                        break;
                    }
                }

                if (isAvailable)
                {
                    break;
                }

            } while (true);

            return port;
        }

        #region Roll back logic

        /// <summary>
        /// Deletes all generated files
        /// </summary>
        public void RollBack()
        {
            // Need to support folders tree stare before and after.
            // When some folders must de deleted.
            List<string> foldersToCheck = new List<string>();
            foreach (var item in FilesGenerated)
            {
                try
                {
                    logMessage(item.Value);
                    // A file that cannot be deleted because of permissions or a lock is skipped.
                    File.Delete(item.Value);
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }
                string relativeDir = Path.GetDirectoryName(item.Value);
                if (!foldersToCheck.Contains(relativeDir))
                {
                    foldersToCheck.Add(relativeDir);
                }
                CallRollBack(item.Value);
            }
            foreach (var item in foldersToCheck)
            {
                // A folder is deleted only if it is empty, still exists, and was not a recorded
                // pre-existing subfolder. Only the direct parents of files are checked, not their
                // ancestors.
                if (!directoriesBefore.Contains(item) && Directory.Exists(item) && !Directory.GetFileSystemEntries(item).Any())
                {
                    CallRollBack("Deleting " + item);
                    Directory.Delete(item);
                }
            }

            CallRollbackFinished();
        }

        private void CallRollbackFinished()
        {
            if (OnRollbackFinished != null)
            {
                OnRollbackFinished();
            }
        }

        /// <summary>
        /// Delegate defining a single rollback step
        /// </summary>
        public delegate void RollBackStep();

        /// <summary>
        /// Logging delegate that calls OnRollback event
        /// </summary>
        /// <param name="message">Message to log</param>
        private void CallRollBack(string message)
        {
            if (OnRollback != null)
            {
                OnRollback(message);
            }
        }

        #endregion

        /// <summary>
        /// Excecutes command based on BuildType.
        /// </summary>
        /// <param name="command">Command executable.</param>
        /// <param name="arguments">Optimal arguments.</param>
        /// <param name="processingParams">Processing parameters.</param>
        public int ExcecuteCommand(string command, string arguments, ProcessingParams processingParams)
        {
            var startInfo = new System.Diagnostics.ProcessStartInfo(command, arguments);
            // For cmd the arguments are not passed on the command line. They are written to its
            // standard input after start.
            if (command.StartsWith("cmd", StringComparison.InvariantCultureIgnoreCase))
            {
                startInfo = new System.Diagnostics.ProcessStartInfo(command);
                startInfo.RedirectStandardInput = true;
            }
            startInfo.UseShellExecute = false;
            // Outside command builds no window is shown, and both output streams are redirected so
            // they can be logged.
            if (processingParams.BuildType != BuildType.Command)
            {
                startInfo.CreateNoWindow = true;
                // Log all errors as well.
                startInfo.RedirectStandardError = true;
                // Log all info messages but dont throw exception.
                startInfo.RedirectStandardOutput = true;
            }

            var process = new Process();
            process.StartInfo = startInfo;
            process.Start();

            // To support for binaries like cmd not executable file.
            if (command.StartsWith("cmd", StringComparison.InvariantCultureIgnoreCase))
            {
                process.StandardInput.WriteLine(arguments);
            }

            if (processingParams.BuildType != BuildType.Command)
            {
                // The handlers are attached before BeginOutputReadLine and BeginErrorReadLine, so
                // no line is lost. Every line, including the final null, goes to logMessage.
                process.OutputDataReceived += (sender, evt) => logMessage(evt.Data);
                process.ErrorDataReceived += (sender, evt) => logMessage(evt.Data);
                process.BeginErrorReadLine();
                process.BeginOutputReadLine();

            }
            // Blocks until the process exits, and the exit code is returned as is. For cmd this
            // depends on the written input ending the shell.
            process.WaitForExit();
            return process.ExitCode;
        }

        /// <summary>
        /// This holds full paths of the root's top-level subfolders as they were before generation.
        /// RollBack never deletes these paths.
        /// </summary>
        private List<string> directoriesBefore = new List<string>();
    }
}
