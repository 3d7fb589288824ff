using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using Microsoft.VisualStudio.TextTemplating;


namespace GalsaZa.WebDav.Server.SampleGenerator8_1_5257
{
    /// <summary>
    /// Directive processor to inject the processing parameters into the sample.
    /// </summary>
    public class SampleVarsDirective : DirectiveProcessor
    {
        /// <summary>
        /// This implementation always returns true.
        /// </summary>
        /// <param name="directiveName">Unhandled.</param>
        /// <returns>Always true</returns>
        public override bool IsDirectiveSupported(string directiveName)
        {
            // Any directive routed to this processor is accepted. Each one appends another field
            // named "Params" to the buffer.
            return true;
        }


        /// <summary>
        /// Initialization called at the start of every text transformation pass.
        /// </summary>
        /// <param name="languageProvider">The CodeDOM provider for the code file.</param>
        /// <param name="templateContents">The full text of the Visual Studio item.</param>
        /// <param name="errors">Any errors that occur during processing.</param>
        public override void StartProcessingRun(CodeDomProvider languageProvider, string templateContents, CompilerErrorCollection errors)
        {
            this.codeDomProvider = languageProvider;
            // A fresh buffer per run keeps fields emitted in an earlier run out of this template's
            // class.
            this.codeBuffer = new StringBuilder();
        }


        CodeDomProvider codeDomProvider;
        StringBuilder codeBuffer;


        /// <summary>
        /// Processes a single directive.
        /// </summary>
        /// <param name="directiveName">The directive name.</param>
        /// <param name="arguments">A string array that contains a name-value pair for each parameter in the directive.</param>
        public override void ProcessDirective(string directiveName, IDictionary<string, string> arguments)
        {
            //
            //  Define an output variable in the class.
            //
            CodeMemberField outputField = new CodeMemberField();
            CodeTypeReferenceExpression logicalContext = new CodeTypeReferenceExpression(typeof(System.Runtime.Remoting.Messaging.CallContext));
            // The "Params" key must match the key the host used with LogicalSetData before running
            // the transformation.
            CodeMethodInvokeExpression getData = new CodeMethodInvokeExpression(logicalContext, "LogicalGetData", new CodeExpression[] { new CodePrimitiveExpression("Params") });
            outputField.Name = "Params";
            outputField.Type = new CodeTypeReference(typeof(ProcessingParams));
            outputField.Attributes = MemberAttributes.Private;
            // LogicalGetData returns object, so the value is cast. If the host stored nothing
            // under the key, the field is null. If it stored another type, constructing the
            // template throws InvalidCastException.
            outputField.InitExpression = new CodeCastExpression(typeof(ProcessingParams), getData);

            //
            //  Generate the code.
            //
            CodeGeneratorOptions options = new CodeGeneratorOptions();
            options.BlankLinesBetweenMembers = true;
            options.IndentString = "    ";
            options.VerbatimOrder = true;
            options.BracingStyle = "C";
            // Invariant culture keeps the emitted text independent of the machine's locale.
            using (StringWriter writer = new StringWriter(this.codeBuffer, CultureInfo.InvariantCulture))
            {
                // This appends to the run's buffer rather than replacing it.
                // GetClassCodeForProcessingRun returns everything emitted since
                // StartProcessingRun.
                codeDomProvider.GenerateCodeFromMember(outputField, writer, options);
            }
        }


        /// <summary>
        /// Cleanup method called to let the directive processor release any resources.
        /// </summary>
        public override void FinishProcessingRun()
        {
            // This drops the provider reference. The buffer keeps its text until the next
            // StartProcessingRun replaces it.
            this.codeDomProvider = null;
        }
        
        
        /// <summary>
        /// Retrieves the class fields/properties required by the template.
        /// </summary>
        public override string GetClassCodeForProcessingRun()
        {
            return this.codeBuffer.ToString();
        }


        /// <summary>
        /// Retrieves the code for the Initialize method.
        /// </summary>
        public override string GetPreInitializationCodeForProcessingRun()
        {
            return String.Empty;
        }


        /// <summary>
        /// Retrieves the code for the post-Initialize method.
        /// </summary>
        public override string GetPostInitializationCodeForProcessingRun()
        {
            return String.Empty;
        }


        /// <summary>
        /// Retrieves any assembly references required by the generated partial class.
        /// </summary>
        public override string[] GetReferencesForProcessingRun()
        {
            // Generated code names ProcessingParams, which lives in this assembly, so the template
            // compiler needs its location.
            return new string[] 
            {
                this.GetType().Assembly.Location,
            };
        }


        public override string[] GetImportsForProcessingRun()
        {
            // This lets template code refer to ProcessingParams and other types here by their
            // short names. The generated field itself uses typeof-based references.
            return new string[] 
            {
                "GalsaZa.WebDav.Server.SampleGenerator8_1_5257",
            };
        }


    }
}
