/*
 * Serves as the host for the text templating engine, telling it how to find included files,
 * assembly references and paths, which directive processor to use, and where errors, the output
 * extension and the output encoding go. Relative names are tried as given first and then next to
 * TemplateFile. TemplateFile must therefore be set before the engine runs. After processing, the
 * caller reads Errors, FileExtension and FileEncoding.
 */
using Microsoft.VisualStudio.TextTemplating;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace GalsaZa.WebDav.Server.SampleGenerator8_1_5257
{
    class Host : ITextTemplatingEngineHost
    {
      
        /// <summary>
        /// Returns false with empty content when neither location exists; location is always left
        /// empty.
        /// </summary>
        public bool LoadIncludeText(string requestFileName, out String content, out String location)
        {
            content = string.Empty;
            location = string.Empty;
            string path = requestFileName;
            if (!File.Exists(path) && requestFileName != null && !string.IsNullOrEmpty(this.TemplateFile))
            {
                path = Path.Combine(Path.GetDirectoryName(this.TemplateFile), requestFileName);
            }
            if (File.Exists(path))
            {
                // The path is read as given, relative to the current directory, and otherwise
                // relative to the template folder.
                content = File.ReadAllText(path);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string when the reference exists neither as given nor in the template
        /// folder.
        /// </summary>
        public string ResolveAssemblyReference(string assemblyReference)
        {
            if (File.Exists(assemblyReference))
            {
                return assemblyReference;
            }

            string candidate = Path.Combine(Path.GetDirectoryName(this.TemplateFile), assemblyReference);
            if (File.Exists(candidate))
            {
                return candidate;
            }
            return "";
        }

        /// <summary>
        /// Every processor name maps to SampleVarsDirective.
        /// </summary>
        public Type ResolveDirectiveProcessor(string processorName)
        {
            return typeof(SampleVarsDirective);
        }

        /// <summary>
        /// When no file is found, the name comes back unchanged rather than empty.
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

            string candidate = Path.Combine(Path.GetDirectoryName(this.TemplateFile), fileName);
            if (File.Exists(candidate))
            {
                return candidate;
            }
            return fileName;
        }

        /// <summary>
        /// After the null checks, the result is empty for every parameter.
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
        /// Templates run in the generator's own AppDomain.
        /// </summary>
        public AppDomain ProvideTemplatingAppDomain(string content)
        {
            return AppDomain.CurrentDomain;
        }

        public CompilerErrorCollection Errors { get; set; }

        /// <summary>
        /// Each call replaces the collection kept from an earlier call.
        /// </summary>
        public void LogErrors(CompilerErrorCollection errors)
        {
            this.Errors = errors;
        }

        public string FileExtension { get; set; }

        public void SetFileExtension(string extension)
        {
            this.FileExtension = extension;
        }

        public Encoding FileEncoding { get; set; }

        public void SetOutputEncoding(Encoding encoding, bool fromOutputDirective)
        {
            this.FileEncoding = encoding;
        }

        /// <summary>
        /// Only CacheAssemblies gets an answer (true); every other option yields null.
        /// </summary>
        public object GetHostOption(string optionName)
        {
            switch(optionName)
            {
                case("CacheAssemblies"):
                return true;
                default:
                return null;
            }
        }

        /// <summary>
        /// A new array is built on each access. It holds the System assembly and this generator's
        /// assembly, so templates can use this generator's types.
        /// </summary>
        public IList<string> StandardAssemblyReferences => new[] { typeof(System.Uri).Assembly.Location, typeof(Host).Assembly.Location };

        public IList<string> StandardImports => new[] { "System" };

        public string TemplateFile { get; set; }
    }
}
