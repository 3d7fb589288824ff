/*
 * Turns a tree of text templates into a working project. Each template under SampleModelPath is
 * run through the text templating Engine with a custom directive processor. Its output is
 * rewritten by string and regex passes and written to a path chosen by fixFilePath. Every written
 * file is recorded in FilesGenerated, which later steps share: processNewProjectFile prunes and
 * rewrites .csproj items against it, IncludeFilesFromAppDataToNewProject adds its App_Data
 * entries, and RollBack deletes what it lists along with emptied folders that did not exist before
 * the run. ProcessTemplate is the entry point and stores the parameters under "Params" in
 * CallContext only while it runs. Progress goes out through the OnMessage, OnNpmError, OnRollback
 * and OnRollbackFinished events.
 */
using Microsoft.VisualStudio.TextTemplating;
using Mono.TextTemplating;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Generates project.
    /// </summary>
    public class TemplateProcessor
    {
        /// <summary>
        /// Name of the empty log file created only when the log directory is new; because that
        /// directory's files are then added to FilesGenerated, the file is also removed by
        /// RollBack.
        /// </summary>
        private const string logFileName = "WebDAVlog.txt";

        /// <summary>
        /// Generated file map, in where <p>
        /// Key = Relative name.<p>
        /// Value = Full path.
        /// </summary>
        public Dictionary<string, string> FilesGenerated = new Dictionary<string, string>();

        // Folders available before execution.
        private List<string> directoriesBefore = new List<string>();

        /// <summary>
        /// Event that notifies about messages that occur during code generation.
        /// </summary>
        public event Action<string> OnMessage;

        /// <summary>
        /// Event that notifies about errors that occur during execution <c>npm install</c>
        /// </summary>
        public event Action<string> OnNpmError;

        /// <summary>
        /// Raises OnMessage only when a handler is attached; without subscribers the message is
        /// silently dropped, so logging never fails generation.
        /// </summary>
        private void logMessage(string message)
        {
            if (OnMessage != null)
                OnMessage(message);
        }

        /// <summary>
        /// Same pattern as logMessage but for OnNpmError; ExcecuteCommand routes every redirected
        /// stderr line here in addition to OnMessage.
        /// </summary>
        private void logNpmError(string message)
        {
            if (OnNpmError != null)
                OnNpmError(message);

        }

        /// <summary>
        /// Maps a template's output path to its final location and, for pages turned into .html,
        /// rewrites the page content through the ref parameter. Steps run in order: marker folders
        /// are stripped, the parent folder name is taken, then placement rules and the extension
        /// change apply. For example "Out\__Common__\Web.config" first becomes "Out\Web.config",
        /// because the pattern removes "__Common__" together with one following backslash.
        /// </summary>
        private string fixFilePath(string filePath, ProcessingParams processingParams, ref string content)
        {
            //Replace constant subfolder name.
            filePath = Regex.Replace(filePath, @"__\w+__\\?", m => "", RegexOptions.Singleline);

            // Name of the immediate parent folder after marker removal, e.g.
            // "...\AjaxFileBrowser\index.html" gives "AjaxFileBrowser"; the placement rules below
            // key on it.
            string subfolder = new DirectoryInfo(Path.GetDirectoryName(filePath)).Name;

            // With no project root, only marker removal applies; the .aspx-to-.html rename and the
            // content rewrites below are skipped as well.
            if (processingParams.ProjectRootFolder == null)
            {
                return filePath;
            }

            //We need single file for page handling.
            if ("CalDAVHandlerPage.aspx".Equals(Path.GetFileName(filePath), StringComparison.InvariantCultureIgnoreCase))
            {
                // The handler page is matched case-insensitively and renamed to
                // MyCustomHandlerPage.aspx in the root; that new name is caught again by the
                // web.config branch below, which keeps it in the root.
                filePath = Path.Combine(processingParams.ProjectRootFolder, "MyCustomHandlerPage.aspx");
            }
            //csProj files should be placed in root project folder.
            else if (Path.GetExtension(filePath) == ".csproj")
            {
                // Extension comparison is case-sensitive, so only a lower-case ".csproj" is moved
                // to the root.
                filePath = Path.Combine(processingParams.ProjectRootFolder, Path.GetFileName(filePath));
            }

            // AjaxFileBrowser files are flattened into one AjaxFileBrowser folder under the root,
            // or under wwwroot for NetCore. For example, root "C:\P", NetCore and "index.html"
            // give "C:\P\wwwroot\AjaxFileBrowser\index.html".
            if (subfolder == "AjaxFileBrowser")
            {
                if (processingParams.Hosting == HostingEnvironment.NetCore)
                {
                    filePath = Path.Combine(processingParams.ProjectRootFolder, $"wwwroot{Path.DirectorySeparatorChar}AjaxFileBrowser{Path.DirectorySeparatorChar}" + Path.GetFileName(filePath));
                }
                else
                {
                    filePath = Path.Combine(processingParams.ProjectRootFolder, $"AjaxFileBrowser{Path.DirectorySeparatorChar}" + Path.GetFileName(filePath));
                }
            }
            else if ((Path.GetFileName(filePath).ToLower() == "web.config" && (subfolder != "wwwroot") && (subfolder != "Views")) ||
                Path.GetFileName(filePath) == "MyCustomHandlerPage.aspx" || (!processingParams.IsWebSite && Path.GetFileName(filePath) == "MyCustomHandlerPage.cs"))
            {
                // Moves to the root any web.config not in a wwwroot or Views folder, the handler
                // page, and the handler code file when the project is not a web site.
                filePath = Path.Combine(processingParams.ProjectRootFolder, Path.GetFileName(filePath));
            }

            //Pages should have an extension '.html' for Listener and .Net Core.
            if (Path.GetExtension(filePath).ToLower() == ".aspx")
            {
                // Only Listener and NetCore hosting turn pages into .html; for any other hosting
                // the .aspx path and content are left unchanged.
                if (processingParams.Hosting == HostingEnvironment.Listener || processingParams.Hosting == HostingEnvironment.NetCore)
                {
                    filePath = Path.ChangeExtension(filePath, ".html");
                    //Here we correct content for Listener and .NET Core to replace custom tags.
                    content = content.Replace("<%=Request.ApplicationPath.TrimEnd('/')%>", "_webDavServerRoot_");
                    // Every ".aspx" in the page text, including links to other pages, becomes
                    // ".html" so the links match the renamed files.
                    content = content.Replace(".aspx", ".html");
                    // The ASP.NET expressions below appear in calendar and address book pages, so
                    // they are replaced with placeholders only when CalDav or CardDav is on.
                    if (processingParams.CalDav || processingParams.CardDav)
                    {
                        // Without Singleline, ".+" does not cross line breaks, so each of these
                        // patterns only matches an expression that sits on one line.
                        content = Regex.Replace(content, @"<%=.+\.Version %>", "_webDavServerVersion_", RegexOptions.IgnoreCase);
                        content = Regex.Replace(content, @"<%.+AllUserCalendars.+} %>", "_CALENDARS_", RegexOptions.IgnoreCase);
                        content = Regex.Replace(content, @"<%.+AllUserAddressbooks.+} %>", "_BOOKS_", RegexOptions.IgnoreCase);
                        content = Regex.Replace(content, @"<%=ApplicationPath %>", "_webDavServerUrl_", RegexOptions.IgnoreCase);
                    }
                }
            }

            // Path is returned; any content change has already been written back through the ref
            // parameter.
            return filePath;
        }

        /// <summary>
        /// Runs the whole generation: templates are processed and written, then storage and the log
        /// folder are prepared, then project files are fixed up, with a VisualBasic conversion when
        /// that language is chosen and a client app copy when requested. Any failure throws, and
        /// nothing is undone here; files already written stay listed in FilesGenerated so the
        /// caller can use RollBack.
        /// </summary>
        private bool processTemplateInternal(ProcessingParams processingParams)
        {
            // Must run before anything is written, so that RollBack can tell folders that existed
            // before from folders this run created.
            RememberFoldersTree(processingParams);

            // Only files with these extensions are treated as templates; anything else in the
            // sample tree is ignored by this loop.
            string[] extentions = new string[] { ".cs", ".resx", ".config", ".csproj", ".html", ".sql", ".aspx",
                ".bat", ".manifest", ".asax", ".mobileconfig", ".json", ".js", ".css", ".cshtml", ".svg" };

            // Files under ClientAppSrc are excluded because the raw client app sources are copied
            // as a whole at the end of this method instead of being templated.
            foreach (string fileName in FileEnumerator.EnumerateDirectory(processingParams.SampleModelPath, extentions)
                .Where(p => !p.Contains($"{Path.DirectorySeparatorChar}ClientAppSrc{Path.DirectorySeparatorChar}"))) // Exclude raw ClientAppSrc files from references.
            {

                //On vsix implementation we do not need generate project file.
                if (processingParams.VsixImplementation && processingParams.Language != LanguageType.VisualBasic && Path.GetExtension(fileName) == ".csproj")
                {
                    // With VsixImplementation for a non-VisualBasic language no project file is
                    // produced, so .csproj templates are skipped entirely.
                    continue;
                }

                //Generate sample.
                Host host = new Host();
                // A fresh Host and Engine are created per template, so errors and state from one
                // template cannot carry into the next; the directive processor is registered by
                // the type's full name and assembly name.
                Type processorType = typeof(SampleVarsDirective);
                host.AddDirectiveProcessor("DirectiveProcessor", processorType.FullName, processorType.Assembly.ToString());
                Engine engine = new Engine();

                // TemplateFile is set before the text is read, and the same path is then used for
                // reading.
                host.TemplateFile = fileName;
                string sampleData = File.ReadAllText(host.TemplateFile);

                //Hardcoded for UnitTests.
                sampleData = sampleData.Replace("&lt;#", "<#").Replace("#&gt;", "#>");

                // Template text that names the Server generator namespace is rewritten to this
                // generator's namespace before the engine compiles it.
                sampleData = sampleData.Replace("GalsaZa.WebDav.Server.SampleGenerator", "GalsaZa.WebDav.VSCode.SampleGenerator");

                // The engine compiles and runs the template; compile and run errors end up in
                // host.Errors rather than being thrown.
                string output = engine.ProcessTemplate(sampleData, host);
                // Errors abort the whole generation. They are checked before the output, because a
                // template that fails to compile gives no output. Files written before this point
                // stay listed in FilesGenerated for RollBack.
                if (host.Errors != null && host.Errors.HasErrors)
                {
                    StringBuilder errors = new StringBuilder();
                    foreach (CompilerError err in host.Errors)
                    {
                        errors.AppendLine(err.ToString());
                    }
                    // Full error details go only to OnMessage; the thrown exception carries just a
                    // generic text.
                    logMessage(string.Format("Errors occurred during processing of template {0}\n {1}", fileName, errors));
                    throw new Exception("Template generation failed");
                }

                // A template that produces empty output writes no file and is not recorded.
                if (!string.IsNullOrEmpty(output))
                {
                    logMessage("Processing " + fileName);

                    // Remove lines marked with //!
                    output = System.Text.RegularExpressions.Regex.Replace(output, @"\r?\n?(\s*//!)+", m => m.Value.Contains("\n") ? "\r\n" : "", RegexOptions.Singleline);
                    // Remove code block marked with /*! !*/
                    output = Regex.Replace(output, String.Format(@"\r?\n?\s*{0}.*?{1}", Regex.Escape("/*!"), Regex.Escape("!*/")), "", RegexOptions.Singleline);
                    // Remove code block marked with <!--! !-->
                    output = Regex.Replace(output, String.Format(@"\r?\n?\s*{0}.*?{1}", "<!--!", "!-->*"), "", RegexOptions.Singleline);


                    // Convert async methods to synchronous.
                    if (!processingParams.TargetFramework45OrLater && !processingParams.IsNetCore)
                    {
                        // It will not be garanteed removed all async methods.
                        output = RemoveAsync(output, Path.GetExtension(fileName));
                    }

                    // Convert async using to using.
                    if (!processingParams.IsNetCore || (processingParams.IsNetCore && processingParams.NetCoreVersionNum < 3))
                    {
                        // Applies to every target except .NET Core 3 and later. When RemoveAsync
                        // has already run, its "await " removal has turned these into plain using
                        // already, and this pass finds nothing.
                        output = RemoveAsyncUsing(output);
                    }

                    //Vsix infrastructure will include reference automatically.
                    if (processingParams.VsixImplementation)
                    {
                        // Drops the assembly-qualified suffix of the sample model name, leaving
                        // only the type part, when VsixImplementation is set.
                        output = output.Replace(", GalsaZa.WebDav.Server.SampleModel", "");
                    }

                    // Rename namespace.
                    output = output.Replace("GalsaZa.WebDav.Server.SampleModel", processingParams.Namespace);
                    
                    // Remove example comments.
                    if (processingParams.RemoveExampleComments)
                    {
                        // Any line containing "//$" anywhere is dropped whole, not just the
                        // marker.
                        var lines = new List<string>(output.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None));
                        lines.RemoveAll(s => s.Contains("//$"));
                        // Lines are rejoined with CRLF, so output that had LF-only endings comes
                        // out with CRLF here.
                        output = string.Join("\r\n", lines.ToArray());
                    }

                    // Cleans up leftover __name__ markers next to dots. ".__X__." becomes "." (so
                    // "Foo.__Core__.Bar" becomes "Foo.Bar"); a marker with a dot on one side is
                    // removed with that dot ("__Core__.Bar" becomes "Bar"); a marker with no
                    // adjacent dot is kept.
                    output = Regex.Replace(output, @"\.?__\w+__\.?", m =>
                    {
                        if (m.Value.StartsWith(".") && m.Value.EndsWith("."))
                            return ".";
                        if (m.Value.StartsWith(".") || m.Value.EndsWith("."))
                            return "";
                        return m.Value;
                    }, RegexOptions.Singleline);

                    // Replace null conditional operator.
                    // Needed for Visual Studio 2010 and Visual Studio 2012.
                    if (fileName.EndsWith("CalendarFile.cs") && 14 > processingParams.VisualStudioVersionNumber)
                    {
                        // Lines are split on Environment.NewLine and each one is rebuilt with a
                        // newline appended, so the result always ends with a newline.
                        string[] lines = output.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                        string convertedOutput = string.Empty;
                        foreach (string line in lines)
                        {
                            string lineOutput = line;
                            // Rewrites each "?." expression on the line in turn. For example "var
                            // d = endProp?.Value?.DateVal ?? x;" becomes "var d = (NCO(() =>
                            // endProp.Value.DateVal) as Nullable<DateTime>) ?? x;".
                            int startSearchPos = 0;
                            while (startSearchPos < lineOutput.Length)
                            {
                                int NCOIndex = lineOutput.IndexOf("?.", startSearchPos);
                                startSearchPos = NCOIndex;
                                // Scanning of the line stops when no "?." remains, when "?." is at
                                // the very end, or when it is directly followed by ')'; any later
                                // "?." on that line is left as is.
                                if (NCOIndex == -1 || NCOIndex + 2 >= lineOutput.Length || lineOutput[NCOIndex + 2] == ')')
                                    break;

                                // The returned index is the boundary character before the
                                // expression (a space, '!' or '(' after '>'), so +1 moves to the
                                // expression's first character; a result of -1 becomes 0, the line
                                // start.
                                int start = FindFirstNullConditionalOperatorIndex(lineOutput, startSearchPos) + 1; // +1 rollback space
                                // The end is the first space not preceded by a comma, so "a?.B(x,
                                // y)" is kept whole; in the example above it is the space before
                                // "??".
                                int end = FindLastNullConditionalOperatorIndex(lineOutput, startSearchPos, start);

                                // The expression text from start to end is wrapped in an NCO
                                // lambda, with a cast where a known pattern matches, and its "?."
                                // become ".".
                                string convertedNCO = ReplaceNullConditionalOperator(lineOutput.Substring(start, end - start));
                                lineOutput = lineOutput.Remove(start, end - start).Insert(start, convertedNCO);
                                // The converted text can be longer or shorter than the original,
                                // so the next search starts right after it in the rewritten line.
                                // The "?." sequences inside the converted text have already become
                                // ".", so they are not found again.
                                startSearchPos = start + convertedNCO.Length;
                            }
                            // Lines are joined by string concatenation, which is quadratic in line
                            // count but only runs for this one file and older
                            // VisualStudioVersionNumber values.
                            convertedOutput += lineOutput + Environment.NewLine;
                        }
                        output = convertedOutput;
                    }

                    // Output made only of whitespace is treated like empty output: nothing is
                    // written or recorded.
                    if (output.Trim().Length > 0)
                    {
                        // The relative name is the template path minus SampleModelPath, e.g.
                        // "C:\S" and "C:\S\App_Data\x.sql" give "App_Data\x.sql"; this relative
                        // name becomes the FilesGenerated key.
                        string outFileName = fileName.Substring(processingParams.SampleModelPath.Length).Trim('\\', '/');
                        // Folder or file names containing the sample model name take the project
                        // name instead.
                        outFileName = outFileName.Replace("GalsaZa.WebDav.Server.SampleModel", processingParams.ProjectName);
                        string outputFilePath = Path.Combine(processingParams.OutputDir, outFileName);
                        // fixFilePath may move the file and, for pages turned into .html, also
                        // replace the output text.
                        outputFilePath = fixFilePath(outputFilePath, processingParams, ref output);

                        // Creates every missing folder on the path; existing folders are left as
                        // they are.
                        Directory.CreateDirectory(Path.GetDirectoryName(outputFilePath));

                        //Merge config.
                        if (Path.GetExtension(outputFilePath) == ".config")
                        {
                            // A .config that already exists at the target, either from an earlier
                            // template of this run or from before it, is merged with the new text
                            // by ConfigMerger instead of being overwritten.
                            bool merge = false;
                            if (File.Exists(outputFilePath))
                            {
                                output = new ConfigMerger().MergeConfig(File.ReadAllText(outputFilePath), output, logMessage);
                                merge = true;
                            }

                            // The key is recorded before writing, so a failed write still leaves
                            // the path listed for RollBack; Add throws ArgumentException if the
                            // same relative name was already recorded.
                            FilesGenerated.Add(outFileName, outputFilePath);
                            File.WriteAllText(outputFilePath, output);

                            if (merge)
                                logMessage("Merged Web.config " + outputFilePath);
                            else
                                logMessage("Generated file " + outputFilePath);
                        }
                        else
                        {
                            if (Path.GetExtension(outputFilePath) == ".mobileconfig" && processingParams.VsixImplementation)
                            {
                                // With VsixImplementation a .mobileconfig goes straight into the
                                // project root under its bare file name, and that bare name also
                                // becomes the FilesGenerated key.
                                outFileName = Path.GetFileName(fileName);
                                outputFilePath = Path.Combine(processingParams.ProjectRootFolder, outFileName);
                            }

                            // Files other than .config are overwritten without merging.
                            File.WriteAllText(outputFilePath, output);
                            FilesGenerated.Add(outFileName, outputFilePath);
                            logMessage("Generated file " + outputFilePath);
                        }
                    }
                }
            }

            // Storage is prepared only when GenerateStorage is set, and only after all templates
            // have been written.
            if (processingParams.GenerateStorage)
            {
                // The database is generated only for non-.NET Core targets.
                if (processingParams.Storage == StorageType.Db && !processingParams.IsNetCore)
                {
                    DatabaseGenerator.GenerateDatabase(processingParams, logMessage);
                }

                if (processingParams.Storage == StorageType.Ntfs)
                {
                    //Create store main folder.
                    string davStorePath = string.IsNullOrEmpty(processingParams.DavUrlPrefix) ? processingParams.RepositoryPath :
                        Path.Combine(processingParams.RepositoryPath, processingParams.DavUrlPrefix.Trim(new char[] { '/', '\\' }));

                    // The store path is RepositoryPath plus DavUrlPrefix with slashes trimmed,
                    // e.g. "C:\Store" and "/DAV/" give "C:\Store\DAV"; an empty prefix uses
                    // RepositoryPath itself.
                    logMessage("Creating repository directory " + davStorePath);
                    // CreateDirectory returns the existing folder if it is already there.
                    DirectoryInfo dest = Directory.CreateDirectory(davStorePath);

                    //Copy store content.
                    if (processingParams.PopulateWithSampleData)
                    {
                        logMessage("Populating directory with sample data.");
                        //Create sample folder.
                        DirectoryInfo source = new DirectoryInfo(Path.Combine(processingParams.SampleModelPath, "Storage"));
                        // The sample Storage folder under SampleModelPath is the source, and the
                        // repository folder is the destination.
                        source.CopyDirectory(dest, true);
                        // Every file under the store folder is recorded by full path, including
                        // any that were there before, so RollBack deletes those as well.
                        AddFilesToProjectFromTargetDir(dest);
                    }
                }
            }

            //Create Log directory.
            DirectoryInfo logDir;

            // The default log folder is App_Data\WebDav\Logs under OutputDir; the path is stored
            // back into processingParams for later use.
            if (string.IsNullOrEmpty(processingParams.LogPath))
                processingParams.LogPath = Path.Combine(processingParams.OutputDir, $"App_Data{Path.DirectorySeparatorChar}WebDav{Path.DirectorySeparatorChar}Logs");

            // An existing log folder is reused as is, and no log file is created in it.
            if (Directory.Exists(processingParams.LogPath))
            {
                logDir = new DirectoryInfo(processingParams.LogPath);
            }
            else
            {
                logMessage("Creating log directory: " + processingParams.LogPath);
                logDir = Directory.CreateDirectory(processingParams.LogPath);
                // Close releases the handle at once, so the new empty log file is not left locked.
                File.CreateText(Path.Combine(logDir.FullName, logFileName)).Close();
            }

            // All files under the log folder are recorded by full path so they can be rolled back
            // and added to App_Data in the project file.
            AddFilesToProjectFromTargetDir(logDir);

            // Project files are processed unless VsixImplementation is set for a non-VisualBasic
            // language, which matches the earlier skip of .csproj templates.
            if (!processingParams.VsixImplementation || processingParams.Language == LanguageType.VisualBasic)
            {
                logMessage("Processing project files...");
                // Project files are looked for under ProjectRootFolder, where fixFilePath placed
                // them.
                processNewProjectFile(processingParams.ProjectRootFolder, processingParams);
            }

            // For VisualBasic the generated C# project is restored and then converted by an
            // external tool; both steps throw on a nonzero exit code.
            if (processingParams.Language == LanguageType.VisualBasic)
            {
                // Move packages.config to the project folder.
                if (processingParams.VsixImplementation)
                {
                    // An existing packages.config in the root is parked as packages_temp.config so
                    // that the generated one can take its place during restore and conversion.
                    if (File.Exists(Path.Combine(processingParams.ProjectRootFolder, "packages.config")))
                    {
                        File.Move(Path.Combine(processingParams.ProjectRootFolder, "packages.config"), 
                            Path.Combine(processingParams.ProjectRootFolder, "packages_temp.config"));
                    }
                    // File.Move throws if OutputDir has no packages.config or if the target
                    // already exists.
                    File.Move(Path.Combine(processingParams.OutputDir, "packages.config"), 
                        Path.Combine(processingParams.ProjectRootFolder, "packages.config"));
                }

                // Only the first .csproj found is used; FirstOrDefault gives null when there is
                // none, so the logged name is empty.
                string projectFile = FileEnumerator.EnumerateDirectory(processingParams.ProjectRootFolder, new[] { ".csproj" }).FirstOrDefault();
                if (string.IsNullOrEmpty(projectFile))
                {
                    logMessage($"Errors occurred during update of project {projectFile}\n");
                    throw new Exception("Project file not found");
                }

                // Packages are restored before conversion.
                RestorePackages(processingParams, projectFile);

                // The converter is given a full path, since EnumerateDirectory may return a
                // relative one.
                projectFile = new FileInfo(projectFile).FullName;
                ConvertFromCommandLine(processingParams, projectFile);

                //Rollbacks the packages.config file for a csproj project.
                if (processingParams.VsixImplementation)
                {
                    // The parked original packages.config replaces the generated one again after
                    // conversion.
                    if (File.Exists(Path.Combine(processingParams.ProjectRootFolder, "packages_temp.config")))
                    {
                        File.Delete(Path.Combine(processingParams.ProjectRootFolder, "packages.config"));
                        File.Move(Path.Combine(processingParams.ProjectRootFolder, "packages_temp.config"),
                            Path.Combine(processingParams.ProjectRootFolder, "packages.config"));
                    }

                    //Deletes the dynamically generated .csproj from the folder under development 
                    File.Delete(Path.Combine(processingParams.ProjectRootFolder, processingParams.ProjectName + ".csproj"));

                    // FilesGenerated is rebuilt from scratch with full paths as both key and
                    // value; the extra Add calls below throw if a path is already present.
                    FilesGenerated.Clear();
                    //Add files from generated project.
                    FilesGenerated = FileEnumerator.EnumerateDirectory(processingParams.OutputDir).ToDictionary(k => k, v => v);
                    //Add files from existing ajax demo into the project.
                    FileEnumerator.EnumerateDirectory(Path.Combine(processingParams.ProjectRootFolder, "AjaxFileBrowser")).ToList().ForEach(s => { FilesGenerated.Add(s, s); });
                    //Add files from existing db into the project.
                    FileEnumerator.EnumerateDirectory(Path.Combine(processingParams.ProjectRootFolder, $"App_Data{Path.DirectorySeparatorChar}WebDAV")).ToList().ForEach(s => { FilesGenerated.Add(s, s); });

                    // The handler page and its code file are listed explicitly by full path in the
                    // rebuilt map.
                    FilesGenerated.Add(Path.Combine(processingParams.ProjectRootFolder, "MyCustomHandlerPage.aspx"), Path.Combine(processingParams.ProjectRootFolder, "MyCustomHandlerPage.aspx"));
                    FilesGenerated.Add(Path.Combine(processingParams.ProjectRootFolder, "MyCustomHandlerPage.vb"), Path.Combine(processingParams.ProjectRootFolder, "MyCustomHandlerPage.vb"));
                }
            }

            // The client app is copied only for a custom GET handler without CalDav or CardDav,
            // and only if the sample has a ClientAppSrc folder.
            if (processingParams.AddCustomGetHandler && !processingParams.CalDav && !processingParams.CardDav && Directory.Exists(Path.Combine(processingParams.SampleModelPath, "ClientAppSrc")))
            {
                string sourceDir = Path.Combine(processingParams.SampleModelPath, "ClientAppSrc");
                // Any other page type leaves sourceDir at the ClientAppSrc root itself.
                switch (processingParams.ClientUIDemoPageType)
                {
                    case ClientUIDemoPageType.ReactJs:
                        sourceDir = Path.Combine(sourceDir, "react-app");
                        break;
                    case ClientUIDemoPageType.VueJs:
                        sourceDir = Path.Combine(sourceDir, "vue-app");
                        break;
                    case ClientUIDemoPageType.JQuery:
                        sourceDir = Path.Combine(sourceDir, "jquery-app");
                        break;
                }

                // The copy is staged in ClientAppSrcTemp and renamed at the end; Directory.Move
                // throws if ClientAppSrc already exists in the root.
                string outputDir = Path.Combine(processingParams.ProjectRootFolder, "ClientAppSrcTemp");
                Directory.CreateDirectory(outputDir);

                // Shared styles are copied to src\styles first, then the chosen app folder is
                // copied over the staging folder.
                Directory.CreateDirectory(Path.Combine(outputDir, "src", "styles"));
                new DirectoryInfo(Path.Combine(processingParams.SampleModelPath, "ClientAppSrc", "styles"))
                    .CopyDirectory(new DirectoryInfo(Path.Combine(outputDir, "src", "styles")), true);

                new DirectoryInfo(sourceDir)
                    .CopyDirectory(new DirectoryInfo(outputDir), true);
                Directory.Move(outputDir, Path.Combine(processingParams.ProjectRootFolder, "ClientAppSrc"));
            }

            // Always true on completion; every failure path throws instead of returning false.
            return true;
        }

        /// <summary>
        /// Restores packages of a given project.
        /// </summary>
        /// <param name="processingParams">Contains information about project generation parameters.</param>
        /// <param name="projectFile">Project file name.</param>
        private void RestorePackages(ProcessingParams processingParams, string projectFile)
        {
            // Builds the restore arguments, e.g. " restore \"C:\P\a.csproj\" -PackagesDirectory
            // \"C:\pk\"".
            string argument = String.Format(" restore \"{0}\" -PackagesDirectory \"{1}\"", projectFile, processingParams.PackagesFolder);

            // A nonzero exit code is turned into an exception, which stops the VisualBasic branch
            // before conversion.
            if (ExcecuteCommand(processingParams.PathToNugetExe, argument, processingParams) != 0)
            {
                logMessage(String.Format("Errors occurred during restore packages of project {0}\n", projectFile));
                throw new Exception("Project packages restore failed");
            }
        }

        /// <summary>
        /// Converts the project from one type to another.
        /// </summary>
        /// <param name="processingParams">Contains information about project generation parameters.</param>
        /// <param name="projectFile">Project file name.</param>
        private void ConvertFromCommandLine(ProcessingParams processingParams, string projectFile)
        {
            // The converter gets "-p", the input project path after -i, and the project root as
            // the output folder after -o.
            string argument = String.Format(@"-p -i ""{0}"" -o ""{1}""", projectFile, processingParams.ProjectRootFolder);

            // A nonzero exit code from the converter aborts generation with an exception.
            if (ExcecuteCommand(processingParams.PathToConverterExe, argument, processingParams) != 0)
            {
                logMessage(String.Format("Errors occurred during update of project {0}\n", projectFile));
                throw new Exception("Project files update failed");
            }
        }

        /// <summary>
        /// Finds a starting pos before the suspicious NCO.
        /// </summary>
        /// <param name="line">A expression line with one or more NCOs.</param>
        /// <param name="startIndex">The search starting position.</param>
        /// <returns>A start pos or -1 if this pos can't be found</returns>
        static int FindFirstNullConditionalOperatorIndex(string line, int startIndex)
        {
            // Walks left from the "?." position to the nearest boundary: a space, a '!', or a '('
            // directly after '>'. A space that belongs to " as " does not count, so "x as T?.Y" is
            // kept as one expression. In "if (!x?.Y)" the scan stops at '!'. The loop ends at -1
            // when no boundary exists.
            int start;
            for (start = startIndex; 0 <= start; start--)
            {
                // If it contains " as " before don't go further.
                if (line[start] == ' ' || line[start] == '!' || (start > 1 && line[start - 1] == '>' && line[start] == '('))
                {
                    if (!(start - 3 >= 0 && line.Substring(start - 3, 4) == " as ") && !(line.Substring(start, 4) == " as "))
                    {
                        break;
                    }
                }
            }

            return start;
        }

        /// <summary>
        /// Finds last suspicious NCO index.
        /// </summary>
        /// <param name="line">A expression string wich contains one NCO or more without previous NCO options.</param>
        /// <param name="startSearchPos">A starting NCO index.</param>
        /// <param name="startIndex">Start of the expression.</param>
        /// <returns>Last suspicious NCO index.</returns>
        static int FindLastNullConditionalOperatorIndex(string line, int startSearchPos, int startIndex)
        {
            // Walks right from the "?." position to the first space not preceded by a comma, or to
            // the line end. If the expression starts right after '(' and ends with ')', that ')'
            // is left out so the wrapping parentheses stay balanced outside the rewrite.
            int end;
            for (end = startSearchPos; line.Length > end; end++)
            {
                if (line[end] == ' ' && line[end - 1] != ',')
                    break;
            }

            if ((end - 1) > 0 && line[startIndex - 1] == '(' && line[end - 1] == ')')
                end--;

            return end;
        }

        /// <summary>
        /// Replaces suspicious parts of expression to match Visual Studio 2010 and 2012 requirements.
        /// </summary>
        /// <param name="expressionQuery">LINQ query</param>
        /// <returns>Converted LINQ query</returns>
        static string ReplaceNullConditionalOperator(string expressionQuery)
        {
            // Known expressions whose result needs an explicit cast, keyed by the text they
            // contain. Matching uses IndexOf, so a longer key such as
            // "endProp?.Value?.DateVal.Kind" also contains "endProp?.Value?.DateVal"; the first
            // key met while enumerating decides the cast.
            Dictionary<string, string> typeInfo = new Dictionary<string, string>
            {
                ["sc.Start?.Value?.DateVal.Kind"] = "Nullable<DateTimeKind>",
                ["endProp?.Value?.DateVal.Kind"] = "Nullable<DateTimeKind>",
                ["endProp?.Value?.DateVal"] = "Nullable<DateTime>",
                ["sc.Start?.Value?.Components.HasFlag"] = "Nullable<bool>",
                ["sc.RecurrenceRule?.ByDay"] = "DayRule[]",
                ["sc.RecurrenceRule?.ByMonthDay"] = "short[]",
                ["sc.RecurrenceRule?.ByMonth"] = "ushort[]",
                ["sc.RecurrenceRule?.BySetPos"] = "short[]"
            };

            // The default wrapping has no cast and starts with a space.
            string convertedQuery = $" NCO(() => {expressionQuery})";

            foreach (string key in typeInfo.Keys)
            {
                if (expressionQuery.IndexOf(key) != -1)
                {
                    // The cast form wraps the whole call in parentheses so that "as" binds to the
                    // NCO result.
                    convertedQuery = $"(NCO(() => {expressionQuery}) as {typeInfo[key]})";
                    break;
                }
            }

            // "?.Ticks" is handled first and becomes ".Value.Ticks" (e.g. "d?.Ticks" gives
            // "d.Value.Ticks"); the general "?." to "." replacement would otherwise turn it into
            // ".Ticks".
            return convertedQuery.Replace("?.Ticks", ".Value.Ticks").Replace("?.", ".");
        }

        /// <summary>
        /// Modifies source support for .NET 4.0.
        /// </summary>
        /// <param name="fileContent">Source</param>
        /// <param name="extension">File extension</param>
        /// <returns>Generated source</returns>
        private static string RemoveAsync(string fileContent, string extension)
        {
            // Remove Using.
            fileContent = fileContent.Replace("using System.Threading.Tasks;", "");
            // Remove await.
            fileContent = fileContent.Replace("await ", "");
            // Both removals are plain text replacements over the whole file, strings and comments
            // included.
            fileContent = fileContent.Replace("async ", "");
            // Decides which characters may follow "Async" for it to be removed: for .aspx only
            // ')', elsewhere a wider set that covers calls, declarations, generics and statement
            // ends.
            char[] allowedCharAfterAsync;
            if (extension == ".aspx")
            {
                allowedCharAfterAsync = new char[] { ')' };
            }
            else
            {
                allowedCharAfterAsync = new char[] { '(', ')', ',', ':', '>', ';', '[', '<' };
            }
            // Method names are renamed before Task types are replaced; the Tasks using line has
            // already been removed above.
            fileContent = RenameAsyncFunctions(fileContent, allowedCharAfterAsync);
            fileContent = RemoveTask(fileContent);

            return fileContent;
        }

        /// <summary>
        /// Modifies source support NET 3.9- and .NET 4.0 ("using block" support).
        /// </summary>
        /// <param name="fileContent">Source</param>
        /// <returns>Generated source</returns>
        private string RemoveAsyncUsing(string fileContent)
        {
            // "await using" becomes a plain using, e.g. "await using var s = Open();" gives "using
            // var s = Open();".
            string await = "await using";
            string toBeReplaced = "using";

            // Returns early when no "await using" occurs, leaving the content unchanged.
            if (fileContent.IndexOf(await, 0) == -1)
            {
                return fileContent;
            }

            fileContent = fileContent.Replace(await, toBeReplaced);
            return fileContent;
        }

        /// <summary>
        /// Change type name e.g. Task<int> to only int.
        /// </summary>
        /// <param name="fileContent">A file content.</param>
        /// <returns>Generated source.</returns>
        private static string RemoveTask(string fileContent)
        {
            // Replaces a return type "Task<T>" with T and a bare "Task" with "void" in method
            // declarations. "Task" must have whitespace before it and whitespace or '<' after it.
            // For example "public Task<int> Get()" becomes "public int Get()", and
            // "Task<List<int>>" gives "List<int>" because the last '>' before '(' is used.
            string task = "Task";
            int startSearch = 0;
            while (true)
            {
                int taskIndex = fileContent.IndexOf(task, startSearch);
                if (taskIndex == -1)
                {
                    break;
                }

                if (char.IsWhiteSpace(fileContent[taskIndex - 1]) &&
                    (char.IsWhiteSpace(fileContent[taskIndex + task.Length]) || fileContent[taskIndex + task.Length] == '<'))
                {
                    // The next '(' is taken as the parameter list of the declaration; if none
                    // follows, scanning stops for the rest of the file.
                    int bracesCloseIndex = fileContent.IndexOf('(', taskIndex);
                    if (bracesCloseIndex == -1)
                    {
                        break;
                    }

                    // For a generic method such as "Task<int> Foo<T>(", the search end is moved
                    // back before "<T>" so the method's own type parameters are not read as Task's
                    // argument.
                    if (fileContent[bracesCloseIndex - 1] == '>')
                    {
                        bracesCloseIndex = fileContent.LastIndexOf('<', bracesCloseIndex - 1, bracesCloseIndex - 1 - taskIndex - task.Length - 1) - 1;
                        if (bracesCloseIndex <= 0)
                        {
                            break;
                        }
                    }

                    string resultType = "void";

                    // The '<' is searched only between "Task" and the parameter list; if none is
                    // found, the type stays "void" and only the four letters of "Task" are
                    // replaced.
                    int templateStartIndex = fileContent.IndexOf('<', taskIndex + task.Length, bracesCloseIndex - taskIndex - task.Length);
                    int templateEndIndex = taskIndex + task.Length;
                    if (templateStartIndex != -1)
                    {
                        templateEndIndex = fileContent.LastIndexOf('>', bracesCloseIndex - 1, bracesCloseIndex - taskIndex - task.Length) + 1;
                        if (templateEndIndex <= 0)
                        {
                            break;
                        }
                        // Takes the text between '<' and the matching last '>'; the -2 drops both
                        // brackets.
                        resultType = fileContent.Substring(templateStartIndex + 1, templateEndIndex - templateStartIndex - 2);
                    }

                    fileContent = fileContent.Remove(taskIndex, templateEndIndex - taskIndex);
                    fileContent = fileContent.Insert(taskIndex, resultType);
                    // Searching resumes after the inserted type, so the replacement text is not
                    // scanned again.
                    startSearch = taskIndex + resultType.Length;
                }
                else
                {
                    // A "Task" inside a longer word, such as "Tasks" or "MyTask", is skipped.
                    startSearch = taskIndex + task.Length;
                }
            }
            return fileContent;
        }

        /// <summary>
        /// Removes "Async" keyword from async methods names.
        /// </summary>
        /// <param name="fileContent">A file content.</param>
        /// <param name="allowedCharAfterAsync">A methods that are allowed to be replaced.</param>
        /// <returns>Generated source.</returns>
        private static string RenameAsyncFunctions(string fileContent, char[] allowedCharAfterAsync)
        {
            // Removes "Async" when it is followed by whitespace or an allowed character, e.g.
            // "GetItemAsync(" gives "GetItem(", while "AsyncResult" stays because 'R' is not
            // allowed.
            string key = "Async";
            int startIndex = 0;
            while (true)
            {
                int asyncIndex = fileContent.IndexOf(key, startIndex);
                if (asyncIndex == -1)
                {
                    break;
                }
                // The next search start is set before the check, so a rejected match is never
                // examined again.
                startIndex = asyncIndex + key.Length;
                char afterAsync = fileContent[asyncIndex + key.Length];
                if (!char.IsWhiteSpace(afterAsync) && Array.IndexOf(allowedCharAfterAsync, afterAsync) == -1)
                    continue;

                fileContent = fileContent.Remove(asyncIndex, key.Length);
            }
            return fileContent;
        }

        /// <summary>
        /// Adds files generated in current directory to project, during packages restore and project conversion.
        /// </summary>
        /// <param name="targetFolder">Project folder.</param>
        private void AddFilesToProjectFromTargetDir(DirectoryInfo targetFolder)
        {
            // Recurses into subfolders first and then records this folder's files by full path;
            // Add throws if a path is already recorded.
            foreach (DirectoryInfo directory in targetFolder.GetDirectories())
            {
                AddFilesToProjectFromTargetDir(directory);
            }
            foreach (FileInfo file in targetFolder.GetFiles())
            {
                FilesGenerated.Add(file.FullName, file.FullName);
            }
        }

        /// <summary>
        /// Saves the direct subfolders of the project root only, not deeper levels; if the root
        /// does not exist yet, nothing is saved.
        /// </summary>
        private void RememberFoldersTree(ProcessingParams processingParams)
        {
            if (!Directory.Exists(processingParams.ProjectRootFolder))
            {
                return;
            }
            // Entries are appended, so calling this again on the same instance adds to the earlier
            // list.
            directoriesBefore.AddRange(Directory.GetDirectories(processingParams.ProjectRootFolder));
        }

        /// <summary>
        /// Creates ASP.NET or .NET Core Web Application.
        /// </summary>
        /// <param name="processingParams">Processing parameters.</param>
        /// <returns>True if process finished successfully, otherwise false occurred.</returns>
        public bool ProcessTemplate(ProcessingParams processingParams)
        {

            // Wraps generation so that the parameters are visible through CallContext only during
            // the run; they are cleared in finally even when generation throws.
            logMessage("Start");

            CallContext.SetData("Params", processingParams);
            try
            {
                //Update connection string.
                if (processingParams.Storage == StorageType.Db && processingParams.Hosting == HostingEnvironment.Listener &&
                    processingParams.SqlConnectionString.Contains(processingParams.OutputDir))
                {
                    // For a database with Listener hosting, a connection string that points into
                    // OutputDir\App_Data is made relative. For example
                    // "...=C:\Out\App_Data\WebDav\db.mdf" with OutputDir "C:\Out" gives
                    // "...=|DataDirectory|\WebDav\db.mdf".
                    processingParams.SqlConnectionString = processingParams.SqlConnectionString
                        .Replace(Path.Combine(processingParams.OutputDir, "App_Data"), "|DataDirectory|");
                }

                //Update license for .NET Core server.
                if (processingParams.Hosting == HostingEnvironment.NetCore && processingParams.License != null)
                {
                    // Each double quote is escaped with a backslash, e.g. a"b becomes a\"b, so the
                    // value can sit inside a double-quoted string in the generated text.
                    processingParams.License = processingParams.License.Replace("\"", "\\\"");
                }

                // Exceptions propagate to the caller, so "Done" is logged only on success.
                bool res = processTemplateInternal(processingParams);

                logMessage("Done");
                return res;
            }
            finally
            {
                CallContext.SetData("Params", null);
            }
        }

        public delegate void RollBackStep();

        /// <summary>
        /// Event that notifies about project generation rollback.
        /// </summary>
        public event Action<string> OnRollback;

        /// <summary>
        /// Event that notifies about rollback completion.
        /// </summary>
        public event Action OnRollbackFinished;

        /// <summary>
        /// Updates a .csproj file after conversion process and downloading NuGet packages of the project.
        /// </summary>
        /// <param name="projectDir">Project directory.</param>
        /// <param name="processingParams">Processed project options.</param>
        private void processNewProjectFile(string projectDir, ProcessingParams processingParams)
        {
            // The list is materialized with ToList before files are moved or deleted, so the loop
            // does not enumerate a folder that is changing.
            List<string> projectFiles = FileEnumerator.EnumerateDirectory(projectDir, new[] { ".csproj" }).ToList();

            if (processingParams.Hosting == HostingEnvironment.NetCore)
            {
                foreach (string fileName in projectFiles)
                {
                    // For NetCore, only the project whose path contains "NetCoreSampleModel"
                    // survives, moved into OutputDir as the project name; no XML fixes follow for
                    // NetCore.
                    if (fileName.Contains("NetCoreSampleModel"))
                    {
                        File.Move(fileName, Path.Combine(processingParams.OutputDir, processingParams.ProjectName + ".csproj"));
                    }
                    else
                    {
                        File.Delete(fileName);
                    }
                }
            }
            else
            {
                foreach (string fileName in projectFiles)
                {
                    // Keeps one framework variant and renames it to the plain ".csproj" name. For
                    // example TargetFramework "4.0" turns "Proj.4.0.csproj" into "Proj.csproj";
                    // every other variant is deleted.
                    if (processingParams.TargetFramework45OrLater && fileName.Contains("4.5"))
                    {
                        string newName = fileName.Replace("4.5.csproj", "csproj");
                        File.Move(fileName, newName);
                    }
                    else if (fileName.EndsWith(processingParams.TargetFramework + ".csproj"))
                    {
                        string newName = fileName.Replace(processingParams.TargetFramework + ".csproj", "csproj");
                        File.Move(fileName, newName);
                    }
                    else
                    {
                        File.Delete(fileName);
                    }
                }

                // The folder is enumerated again because the files were renamed above.
                foreach (string projectFilename in FileEnumerator.EnumerateDirectory(projectDir, new[] { ".csproj" }))
                {
                    logMessage("Processing project file " + projectFilename);

                    // Fix namespace for vsix projects.
                    if (processingParams.VsixImplementation)
                    {
                        // With VsixImplementation, the ".WebDAVServerImpl" suffix is dropped from
                        // every occurrence of the namespace in the project text, e.g.
                        // "A.WebDAVServerImpl" gives "A".
                        File.WriteAllText(projectFilename, File.ReadAllText(projectFilename).Replace(processingParams.Namespace, processingParams.Namespace.Replace(".WebDAVServerImpl", string.Empty)));
                    }

                    XmlDocument proj = new XmlDocument();
                    proj.Load(projectFilename);
                    List<XmlElement> removeNodes = new List<XmlElement>();

                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(proj.NameTable);
                    // Project elements live in the MSBuild 2003 namespace, so every XPath query
                    // needs the "x" prefix bound to it.
                    nsmgr.AddNamespace("x", "http://schemas.microsoft.com/developer/msbuild/2003");

                    // Collects every item element with an Include so that each can be checked
                    // against the generated files.
                    removeNodes.AddRange(proj.SelectNodes("//x:Compile[@Include]", nsmgr).Cast<XmlElement>());
                    removeNodes.AddRange(proj.SelectNodes("//x:None[@Include]", nsmgr).Cast<XmlElement>());
                    removeNodes.AddRange(proj.SelectNodes("//x:EmbeddedResource[@Include]", nsmgr).Cast<XmlElement>());
                    removeNodes.AddRange(proj.SelectNodes("//x:Content[@Include]", nsmgr).Cast<XmlElement>());

                    foreach (XmlElement ce in removeNodes)
                    {
                        // The Include value, with its separators changed to the platform's, is
                        // looked up as a FilesGenerated key; items for files that were not
                        // generated are removed, except those under wwwroot or $(SpaRoot).
                        if (!FilesGenerated.ContainsKey(ce.GetAttribute("Include").Replace('\\', Path.DirectorySeparatorChar)))
                        {
                            if (ce.ParentNode != null && !ce.GetAttribute("Include").StartsWith("wwwroot") && !ce.GetAttribute("Include").StartsWith("$(SpaRoot)"))
                            {
                                ce.ParentNode.RemoveChild(ce);
                            }
                        }
                        else
                        {
                            // A generated item's Include becomes its final path relative to the
                            // project folder, using backslashes, e.g.
                            // "C:\P\wwwroot\AjaxFileBrowser\a.js" gives
                            // "wwwroot\AjaxFileBrowser\a.js".
                            string newPath = FilesGenerated[ce.GetAttribute("Include").Replace('\\', Path.DirectorySeparatorChar)].Substring(projectDir.Length).Trim(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '\\');
                            ce.SetAttribute("Include", newPath);
                        }
                    }

                    // App_Data files are added only after pruning, so the new Content items are
                    // not removed again.
                    IncludeFilesFromAppDataToNewProject(proj, processingParams, nsmgr);

                    // Each ProjectReference is replaced by assembly References whose HintPath has
                    // the form BasePackagesPath +
                    // packages\Name.PackageVersionName\lib\PackageTargetFramework\Name.dll.
                    foreach (XmlElement pr in proj.SelectNodes("//x:ProjectReference", nsmgr))
                    {
                        XmlElement commonRef = proj.CreateElement("Reference", "http://schemas.microsoft.com/developer/msbuild/2003");
                        commonRef.SetAttribute("Include", "GalsaZa.Server");
                        XmlElement commonRefPath = proj.CreateElement("HintPath", "http://schemas.microsoft.com/developer/msbuild/2003");
                        commonRef.AppendChild(commonRefPath);
                        commonRefPath.InnerText = string.Format(processingParams.BasePackagesPath + "packages\\GalsaZa.Server.{0}\\lib\\{1}\\GalsaZa.Server.dll", processingParams.PackageVersionName, processingParams.PackageTargetFramework);

                        XmlElement webRef = proj.CreateElement("Reference", "http://schemas.microsoft.com/developer/msbuild/2003");
                        webRef.SetAttribute("Include", "GalsaZa.WebDAV.Server");
                        XmlElement webRefPath = proj.CreateElement("HintPath", "http://schemas.microsoft.com/developer/msbuild/2003");
                        webRef.AppendChild(webRefPath);
                        webRefPath.InnerText = string.Format(processingParams.BasePackagesPath + "packages\\GalsaZa.WebDAV.Server.{0}\\lib\\{1}\\GalsaZa.WebDAV.Server.dll", processingParams.PackageVersionName, processingParams.PackageTargetFramework);

                        // The new references go into the same item group that held the
                        // ProjectReference.
                        XmlElement itemGroupNode = (XmlElement)pr.ParentNode;
                        itemGroupNode.AppendChild(webRef);
                        itemGroupNode.AppendChild(commonRef);

                        // The server assembly is the HttpListener one for Listener hosting and the
                        // Web one otherwise.
                        string projectRef = processingParams.Hosting == HostingEnvironment.Listener ? "GalsaZa.Server.HttpListener" : "GalsaZa.Server.Web";

                        XmlElement serverAppRef = proj.CreateElement("Reference", "http://schemas.microsoft.com/developer/msbuild/2003");
                        serverAppRef.SetAttribute("Include", projectRef);
                        XmlElement serverAppRefPath = proj.CreateElement("HintPath", "http://schemas.microsoft.com/developer/msbuild/2003");
                        serverAppRef.AppendChild(serverAppRefPath);
                        serverAppRefPath.InnerText = string.Format(processingParams.BasePackagesPath + "packages\\{0}.{1}\\lib\\{2}\\{0}.dll", projectRef, processingParams.PackageVersionName, processingParams.PackageTargetFramework);

                        // The ProjectReference itself is removed and the server reference is
                        // appended in its group.
                        XmlElement parent = (XmlElement)pr.ParentNode;
                        parent.RemoveChild(pr);
                        parent.AppendChild(serverAppRef);

                        // The optional references are added once for every ProjectReference
                        // element processed.
                        if (processingParams.GSuite)
                        {
                            XmlElement gSuiteRef = proj.CreateElement("Reference", "http://schemas.microsoft.com/developer/msbuild/2003");
                            gSuiteRef.SetAttribute("Include", "GalsaZa.GSuite.Server");
                            XmlElement gSuiteRefPath = proj.CreateElement("HintPath", "http://schemas.microsoft.com/developer/msbuild/2003");
                            gSuiteRef.AppendChild(gSuiteRefPath);
                            gSuiteRefPath.InnerText = string.Format(processingParams.BasePackagesPath + "packages\\GalsaZa.GSuite.Server.{0}\\lib\\{1}\\GalsaZa.GSuite.Server.dll", processingParams.PackageVersionName, processingParams.PackageTargetFramework);
                            itemGroupNode.AppendChild(gSuiteRef);
                        }

                        if (processingParams.SynchronizationCollection)
                        {
                            XmlElement fSRef = proj.CreateElement("Reference", "http://schemas.microsoft.com/developer/msbuild/2003");
                            fSRef.SetAttribute("Include", "GalsaZa.FileSystem.Core");
                            XmlElement fSRefPath = proj.CreateElement("HintPath", "http://schemas.microsoft.com/developer/msbuild/2003");
                            fSRef.AppendChild(fSRefPath);
                            fSRefPath.InnerText = string.Format(processingParams.BasePackagesPath + "packages\\GalsaZa.FileSystem.Core.{0}\\lib\\{1}\\GalsaZa.FileSystem.Core.dll", processingParams.PackageVersionName, processingParams.PackageTargetFramework);
                            itemGroupNode.AppendChild(fSRef);
                        }
                    }

                    // UseIISExpress is set only for IIS hosting when IsVisualStudio2010 is false.
                    if (!processingParams.IsVisualStudio2010 && processingParams.Hosting == HostingEnvironment.IIS)
                    {
                        ((XmlElement)proj.SelectSingleNode("//x:UseIISExpress", nsmgr)).InnerText = "true";
                    }
                    ((XmlElement)proj.SelectSingleNode("//x:TargetFrameworkVersion", nsmgr)).InnerText = "v" + processingParams.TargetFramework;
                    // For NTLM, anonymous access is disabled and Windows authentication is
                    // enabled; a missing element is created in the first PropertyGroup.
                    if (processingParams.AuthenticationType.HasFlag(AuthenticationType.Ntlm))
                    {
                        XmlElement AnonymousAuth = (XmlElement)proj.SelectSingleNode("//x:IISExpressAnonymousAuthentication", nsmgr);
                        if (AnonymousAuth == null)
                        {
                            AnonymousAuth = (XmlElement)proj.SelectSingleNode("//x:PropertyGroup", nsmgr).AppendChild(proj.CreateElement("IISExpressAnonymousAuthentication", "http://schemas.microsoft.com/developer/msbuild/2003"));
                        }
                        AnonymousAuth.InnerText = "disabled";
                        XmlElement WindowsAuth = (XmlElement)proj.SelectSingleNode("//x:IISExpressWindowsAuthentication", nsmgr);
                        if (WindowsAuth == null)
                        {
                            WindowsAuth = (XmlElement)proj.SelectSingleNode("//x:PropertyGroup", nsmgr).AppendChild(proj.CreateElement("IISExpressWindowsAuthentication", "http://schemas.microsoft.com/developer/msbuild/2003"));
                        }
                        WindowsAuth.InnerText = "enabled";
                    }

                    // Set output as Library for web applications.
                    ((XmlElement)proj.SelectSingleNode("//x:OutputType", nsmgr)).InnerText = processingParams.Hosting == HostingEnvironment.IIS ? "Library" : "Exe";
                    ((XmlElement)proj.SelectSingleNode("//x:ProjectGuid", nsmgr)).InnerText = Guid.NewGuid().ToString().ToUpper();
                    // ProjectTypeGuids is removed for Listener hosting only; other hostings keep
                    // it.
                    XmlElement idTypers = (XmlElement)proj.SelectSingleNode("//x:ProjectTypeGuids", nsmgr);
                    if (processingParams.Hosting == HostingEnvironment.Listener && idTypers != null)
                    {
                        idTypers.ParentNode.RemoveChild(idTypers);
                    }

                    // The IIS settings are changed only for IIS hosting when IsVisualStudio2010 is
                    // false and WebProjectProperties exists.
                    XmlElement settings = (XmlElement)proj.SelectSingleNode("//x:WebProjectProperties", nsmgr);
                    if (!processingParams.IsVisualStudio2010 && settings != null && processingParams.Hosting == HostingEnvironment.IIS)
                    {
                        XmlElement iisurl = (XmlElement)settings.SelectSingleNode("x:IISUrl", nsmgr);
                        if (iisurl != null)
                        {
                            // Grab a free port hoping that by the time the project runs the port is still available.
                            iisurl.InnerText = String.Format("http://localhost:{0}/", GetAvailableServerPort());
                        }
                        // UseIIS is set to "True" only when the element is already present; it is
                        // never created.
                        XmlElement useIis = (XmlElement)settings.SelectSingleNode("x:UseIIS", nsmgr);
                        if (useIis != null)
                        {
                            useIis.InnerText = "True";
                        }
                    }

                    // NTLMAuthentication is created when missing and set to match the Ntlm flag.
                    bool ntmlAllowed = processingParams.AuthenticationType.HasFlag(AuthenticationType.Ntlm);
                    XmlElement wpp = (XmlElement)proj.SelectSingleNode("//x:WebProjectProperties", nsmgr);
                    if (wpp != null)
                    {
                        XmlElement ntlm = (XmlElement)wpp.SelectSingleNode("x:NTLMAuthentication", nsmgr);
                        if (ntlm == null)
                        {
                            ntlm = proj.CreateElement("NTLMAuthentication", "http://schemas.microsoft.com/developer/msbuild/2003");
                            wpp.AppendChild(ntlm);
                        }
                        ntlm.InnerText = ntmlAllowed ? "True" : "False";
                    }

                    // Saving overwrites the project file in place.
                    proj.Save(projectFilename);
                }
            }
        }

        /// <summary>
        /// Adds files, changed during package restore and project conversion, to a .csproj file.
        /// </summary>
        /// <param name="doc">.csproj file</param>
        /// <param name="processingParams">Project properties</param>
        /// <param name="nsmgr">Xml namespaces</param>
        private void IncludeFilesFromAppDataToNewProject(XmlDocument doc, ProcessingParams processingParams, XmlNamespaceManager nsmgr)
        {
            // The first Content item with an Include serves as a template: each clone keeps its
            // attributes and children and only changes Include. A project file without one is
            // rejected.
            XmlElement contentInclude = doc.SelectNodes("//x:Content[@Include][1]", nsmgr).Cast<XmlElement>().FirstOrDefault();
            if (contentInclude != null && contentInclude.ParentNode != null)
            {
                // Only recorded paths containing "\App_Data\" qualify; the match is case-sensitive
                // after the separators are normalized to backslashes.
                foreach (string relPath in FilesGenerated.Values.Select(x => x.Replace(Path.DirectorySeparatorChar, '\\')).Where(x => x.Contains(@"\App_Data\")))
                {
                    // Files under a DB folder are skipped unless the storage type is Db.
                    if (relPath.Contains(@"\DB\") && processingParams.Storage != StorageType.Db)
                        continue;

                    // The path is cut from "App_Data\" onward, e.g.
                    // "C:\P\App_Data\WebDav\Logs\WebDAVlog.txt" gives
                    // "App_Data\WebDav\Logs\WebDAVlog.txt".
                    string newRelPath = relPath.Substring(relPath.IndexOf(@"App_Data\", StringComparison.InvariantCulture));
                    logMessage("Add file to app_data:" + newRelPath);

                    XmlElement node = (XmlElement)contentInclude.Clone();
                    node.SetAttribute("Include", newRelPath);
                    contentInclude.ParentNode.AppendChild(node);
                }
            }
            else
            {
                // Thrown when there is no Content element to clone, which aborts processing of the
                // project file.
                throw new Exception("There is no any Content element in .csproj template.");
            }
        }

        /// <summary>
        /// Returns unused port number.
        /// </summary>
        /// <returns>Unused port number.</returns>
        private int GetAvailableServerPort()
        {
            // Picks random ports until one has no active TCP listener on this machine.
            int port;
            bool flag;
            do
            {
                // Next has an exclusive upper bound, so ports range from 1030 to 49150.
                port = (new Random()).Next(1030, 49151);
                flag = true;
                IPEndPoint[] endPoints = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
                foreach (IPEndPoint endPoint in endPoints)
                {
                    if (endPoint.Port == port)
                    {
                        flag = false;
                        break;
                    }
                }
            }
            while (!flag);
            return port;
        }

        /// <summary>
        /// Rollbacks processing.
        /// </summary>
        public void RollBack()
        {
            // Deletes every recorded file and then every emptied parent folder the run created.
            // Failures to delete a file are ignored, so rollback always reaches
            // OnRollbackFinished.
            List<String> folders = new List<string>();

            foreach (KeyValuePair<string, string> v in FilesGenerated)
            {
                try
                {
                    // Each path is reported through OnMessage before deletion and through
                    // OnRollback after the attempt, even if the deletion failed.
                    logMessage(v.Value);
                    FileInfo f = new FileInfo(v.Value);
                    if (f.Exists)
                    {
                        f.Delete();
                    }
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }

                // Only the immediate parent folder of each file is considered for removal; higher
                // folders left empty are kept.
                string parentFolder = Path.GetDirectoryName(v.Value);
                if (!folders.Contains(parentFolder))
                    folders.Add(parentFolder);
                CallRollBack(v.Value);
            }

            foreach (string folder in folders)
            {
                // A folder is removed only if it was not a root subfolder saved before the run,
                // still exists and is empty; Directory.Delete is not recursive here.
                if (!directoriesBefore.Contains(folder) &&
                    Directory.Exists(folder) &&
                    !Directory.GetFileSystemEntries(folder).Any())
                {
                    CallRollBack("Deleting " + folder);
                    Directory.Delete(folder);
                }
            }

            // Signals completion after all files and folders have been handled.
            CallRollbackFinished();
        }

        /// <summary>
        /// Raises OnRollbackFinished only when a handler is attached.
        /// </summary>
        private void CallRollbackFinished()
        {
            if (OnRollbackFinished != null)
                OnRollbackFinished();
        }

        /// <summary>
        /// Raises OnRollback only when a handler is attached.
        /// </summary>
        private void CallRollBack(string message)
        {
            if (OnRollback != null)
                OnRollback(message);
        }

        /// <summary>
        /// Executes a command line instruction.
        /// </summary>
        /// <param name="command">Command line instruction which needs to be executed.</param>
        /// <param name="arguments">Command arguments.</param>
        /// <param name="processingParams">Processing parameters.</param>
        /// <returns>Process exit code.</returns>
        public int ExcecuteCommand(string command, string arguments, ProcessingParams processingParams)
        {
            // Starts an external process and blocks until it exits, returning its exit code.
            var processInfo = new ProcessStartInfo(command, arguments);

            // A command starting with "cmd" (any case) is started without arguments, and the
            // arguments are typed into its standard input as one line.
            if (command.StartsWith("cmd", StringComparison.InvariantCultureIgnoreCase))
            {
                processInfo = new ProcessStartInfo(command);
                processInfo.RedirectStandardInput = true;
            }

            // Shell execution must be off for the standard streams to be redirected.
            processInfo.UseShellExecute = false;

            // Any BuildType other than the default hides the window and redirects output; with the
            // default, output is not captured here.
            if (processingParams.BuildType != default(BuildType))
            {
                processInfo.CreateNoWindow = true;
                processInfo.RedirectStandardError = true;
                processInfo.RedirectStandardOutput = true;
            }

            Process process = new Process();
            process.StartInfo = processInfo;

            process.Start();

            if (command.StartsWith("cmd", StringComparison.InvariantCultureIgnoreCase))
            {
                // The arguments are sent after Start, since standard input only exists once the
                // process runs.
                process.StandardInput.WriteLine(arguments);
            }

            if (processingParams.BuildType != default(BuildType))
            {
                // Each stdout line goes to OnMessage, and each stderr line to both OnMessage and
                // OnNpmError.
                process.OutputDataReceived += (sender, evt) => { logMessage(evt.Data); };
                process.ErrorDataReceived += (sender, evt) => { logMessage(evt.Data); };
                process.ErrorDataReceived += (sender, evt) => { logNpmError(evt.Data); };
                // Asynchronous reading starts after the handlers are attached, so no line is
                // missed.
                process.BeginErrorReadLine();
                process.BeginOutputReadLine();
            }
            // WaitForExit blocks the caller until the process ends.
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
