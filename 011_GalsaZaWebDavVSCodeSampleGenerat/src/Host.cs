using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.VisualStudio.TextTemplating;
using Mono.TextTemplating;

namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Host for T4 engine.
    /// </summary>
    public class Host : TemplateGenerator
    {
        /// <summary>
        /// Gets compiler errors that occured during code generation (the engine logs them into the base generator).
        /// </summary>
        public new CompilerErrorCollection Errors
        {
            get { return base.Errors; }
        }

        /// <summary>
        /// Logs error into global errors collection.
        /// </summary>
        /// <param name="errors">Errors to log.</param>
        public void LogErrors(CompilerErrorCollection errors)
        {
            Errors.AddRange(errors);
        }

        /// <summary>
        /// Gets or sets generated file extension.
        /// </summary>
        public string FileExtension { get; set; }

        /// <summary>
        /// Sets the file extension for the generated output file.
        /// </summary>
        /// <param name="extension">The file extensioon.(Does not include the dot.)</param>
        public void SetFileExtension(string extension)
        {
            FileExtension = extension;
        }

        /// <summary>
        /// Gets or sets generated file encoding.
        /// </summary>
        public Encoding FileEncoding { get; set; }

        /// <summary>
        /// Sets the file encoding for the generated output file.
        /// </summary>
        /// <param name="encoding">The <see cref="Encoding"/> for the file.</param>
        /// <param name="fromOutputDirective">Enable the output directive to override this setting.</param>
        public void SetOutputEncoding(Encoding encoding, bool fromOutputDirective)
        {
            // The output directive flag is ignored; the last call always wins.
            FileEncoding = encoding;
        }

        /// <summary>
        /// Gets the value of a host option.
        /// </summary>
        /// <param name="optionName">The name of the option.</param>
        /// <returns>Value of the parameter; if parameter is not found will return NULL
        /// if caller needs <see cref="string"/> use ToString() off the resulting value</returns>
        public object GetHostOption(string optionName)
        {
            object returnObject;
            switch (optionName)
            {
                case "CacheAssemblies":
                    // Only CacheAssemblies is answered; every other option name gets null.
                    returnObject = true;
                    break;
                default:
                    returnObject = null;
                    break;
            }
            return returnObject;
        }

        /// <summary>
        /// Gets the standard assembly references for this host.
        /// </summary>
        public IList<string> StandardAssemblyReferences
        {
            // Adds the runtime assembly and this assembly so templates compile against System
            // types and the generator types.
            get { return new[] { typeof(System.Uri).Assembly.Location, typeof(Host).Assembly.Location }; }
        }

        /// <summary>
        /// Gets the standard imports for this host.
        /// </summary>
        public IList<string> StandardImports
        {
            get { return new[] { "System" }; }
        }

        /// <summary>
        /// Gets or sets the template file.
        /// </summary>
        public string TemplateFile { get; set; }

        /// <summary>
        /// Provide a file's contents in response to an assembly directive or an include directive.
        /// </summary>
        /// <param name="requestFileName">The name of the file to be located.</param>
        /// <param name="content">The content of the loaded file.</param>
        /// <param name="location">The resolved location of the loaded file.</param>
        /// <returns>True if the load succeeds, False otherwise.</returns>
        public bool LoadIncludeText(string requestFileName, out string content, out string location)
        {
            // Both out values are empty on failure, and location stays empty even on success.
            content = String.Empty;
            location = String.Empty;
            // The requested name is checked as given, relative to the current directory, and then
            // against the template folder.
            if (!File.Exists(requestFileName) && !String.IsNullOrEmpty(TemplateFile))
                requestFileName = Path.Combine(Path.GetDirectoryName(TemplateFile), requestFileName);
            if (File.Exists(requestFileName))
            {
                content = File.ReadAllText(requestFileName);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves an assembly reference. Directive processors use this method
        /// by calling the <see cref="IDirectiveProcessor.GetReferencesForProcessingRun"/> method.
        /// </summary>
        public string ResolveAssemblyReference(string assemblyReference)
        {
            if (File.Exists(assemblyReference))
            {
                return assemblyReference;
            }

            // Throws if TemplateFile is null, because Path.GetDirectoryName then returns null and
            // Path.Combine rejects it.
            string candidate = Path.Combine(Path.GetDirectoryName(TemplateFile), assemblyReference);
            if (File.Exists(candidate))
            {
                return candidate;
            }

            // An empty string, not null, signals that the assembly was not found.
            return String.Empty;
        }

        /// <summary>
        /// Resolves the directive processor.
        /// </summary>
        /// <param name="processorName">The name of the processor.</param>
        /// <returns>The directive processor type.</returns>
        public Type ResolveDirectiveProcessor(string processorName)
        {
            // processorName will be empty if not was specified
            // host could have default directive processor
            return typeof(SampleVarsDirective);
        }

        /// <summary>
        /// Resolves the path of a file name given a base directory path
        /// and an include directory path. If the host is a command line compiler host,
        /// the include directory path could come from the "include directive processor
        /// flags" property.
        /// </summary>
        /// <param name="fileName">The name of the file to be resolved.</param>
        /// <returns>Returns the full path to the file.</returns>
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

            // Same TemplateFile requirement as in ResolveAssemblyReference.
            string candidate = Path.Combine(Path.GetDirectoryName(TemplateFile), fileName);
            if (File.Exists(candidate))
            {
                return candidate;
            }

            // An unresolved name is returned unchanged rather than failing here.
            return fileName;
        }

        /// <summary>
        /// Resolves the value of a parameter and its directive given directive name, processor name 
        /// and parameter name.
        /// </summary>
        /// <param name="directiveId">The directive identifier. This is the ID that is set by the <see cref="T:Microsoft.VisualStudio.TextTemplating.DirectiveProcessor"/> by calling either <see cref="M:Microsoft.VisualStudio.TextTemplating.CallContext.SetData(System.String,System.Object)"/> or <see cref="M:Microsoft.VisualStudio.TextTemplating.CallContext.LogicalSetData(System.String,System.Object)"/>. If the value provided to these functions is null, then the method should return null; the remaining parameters may also be null.</param>
        /// <param name="processorName">The name of the processor.</param>
        /// <param name="parameterName">The name of the parameter. This method could return null if the parameter is not found.</param>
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
            // Host parameters are not supported; values reach templates only through the Params
            // field.
            return String.Empty;
        }

        /// <summary>
        /// Provides an AppDomain that will be used to project and run the text generation
        /// classes.
        /// </summary>
        /// <param name="content">The content of the processed text template.</param>
        /// <returns>The app domain.</returns>
        public System.AppDomain ProvideTemplatingAppDomain(string content)
        {
            // Templates run in the current domain, so they share its static state, including
            // CallContext.
            return System.AppDomain.CurrentDomain;
        }
    }
}
