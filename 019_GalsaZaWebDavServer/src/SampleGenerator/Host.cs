/*
 * Host lets the T4 engine run templates outside an IDE. Include files, assembly references and
 * paths are looked up first as given, then in the folder of TemplateFile, so TemplateFile must be
 * set before relative names are resolved. Every directive is handed to SampleVarsDirective.
 * Errors, output extension and encoding that the engine reports are stored in properties for the
 * caller to read after processing.
 */
using System;
using System.Text;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.IO;
using Microsoft.VisualStudio.TextTemplating;
using System.Collections.Generic;

namespace GalsaZa.WebDav.Server.SampleGenerator
{
   internal class  Host : ITextTemplatingEngineHost
   {
        /// <summary>
        /// On a miss the method returns false with empty content. The location output is never
        /// filled in.
        /// </summary>
        public bool LoadIncludeText(string requestFileName, out string content, out string location)
        {
            content = string.Empty;
            location = string.Empty;

            // Include names are checked as given, relative to the current directory, and then
            // against the template folder.
            if (!File.Exists(requestFileName) && !string.IsNullOrEmpty(TemplateFile))
                requestFileName = Path.Combine(Path.GetDirectoryName(TemplateFile), requestFileName);
            if (File.Exists(requestFileName))
            {
                content = File.ReadAllText(requestFileName);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an empty string when neither the given path nor the template-relative path
        /// exists.
        /// </summary>
        public string ResolveAssemblyReference(string assemblyReference)
        {
            if (File.Exists(assemblyReference))
            {
                return assemblyReference;
            }
            else
            {
                // Path.GetDirectoryName(TemplateFile) gives the folder. For example, with
                // "C:\t\a.tt" and "lib.dll", the result is "C:\t\lib.dll".
                string combined = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(TemplateFile), assemblyReference);

                if (File.Exists(combined))
                {
                    return combined;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// processorName is ignored, so every directive in a template is processed by
        /// SampleVarsDirective.
        /// </summary>
        public Type ResolveDirectiveProcessor(string processorName)
        {
            return typeof(SampleVarsDirective);
        }

        /// <summary>
        /// When neither candidate exists, the name is returned unchanged rather than failing.
        /// </summary>
        public string ResolvePath(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("the file name cannot be null");
            }

            if (File.Exists(fileName))
            {
                return fileName;
            }

            string combined = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(TemplateFile), fileName);

            if (File.Exists(combined))
            {
                return combined;
            }

            return fileName;
        }

        /// <summary>
        /// After the null checks, every parameter resolves to an empty string, so the host supplies
        /// no directive parameter values.
        /// </summary>
        public string ResolveParameterValue(string directiveId, string processorName, string parameterName)
        {
            if (directiveId == null)
            {
                throw new ArgumentNullException("the directiveId cannot be null");
            }
            if (processorName == null)
            {
                throw new ArgumentNullException("the processorName cannot be null");
            }
            if (parameterName == null)
            {
                throw new ArgumentNullException("the parameterName cannot be null");
            }

            return string.Empty;
        }

        /// <summary>
        /// Templates are compiled and run in the generator's current domain instead of a separate
        /// one.
        /// </summary>
        public AppDomain ProvideTemplatingAppDomain(string content)
        {
            return AppDomain.CurrentDomain;
        }

        public CompilerErrorCollection Errors { get; set; }

        /// <summary>
        /// Each call replaces the stored collection, so only the errors from the latest report
        /// remain.
        /// </summary>
        public void LogErrors(CompilerErrorCollection errors)
        {
            Errors = errors;
        }

        public string FileExtension { get; set; }

        public void SetFileExtension(string extension)
        {
            FileExtension = extension;
        }

        public Encoding FileEncoding { get; set; }

        public void SetOutputEncoding(Encoding encoding, bool fromOutputDirective)
        {
            FileEncoding = encoding;
        }

        /// <summary>
        /// CacheAssemblies is reported as true, and any other option as null.
        /// </summary>
        public object GetHostOption(string optionName)
        {
            switch (optionName)
            {
                case "CacheAssemblies":
                    return true;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds the assembly that holds Uri, this generator assembly (which contains
        /// ProcessingParams for the injected Params field), and the assembly of TextTransformation.
        /// A new array is built on every read.
        /// </summary>
        public IList<string> StandardAssemblyReferences
        {
            get
            {
                return new string[]
                  {
                        typeof(Uri).Assembly.Location,
                        typeof(Host).Assembly.Location,
                        typeof(TextTransformation).Assembly.Location
                  };
            }
        }

        /// <summary>
        /// Only the System namespace is imported by default.
        /// </summary>
        public IList<string> StandardImports
        {
            get
            {
                return new string[]
                  {
                        "System"
                  };
            }
        }

        /// <summary>
        /// Full path to the template file.
        /// </summary>
        public string TemplateFile { get; set; }
    }
}
