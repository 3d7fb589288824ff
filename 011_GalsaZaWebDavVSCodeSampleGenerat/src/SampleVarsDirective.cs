using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.VisualStudio.TextTemplating;

namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Directive to provide access to shared parameters in generated code.
    /// </summary>
    public class SampleVarsDirective : DirectiveProcessor
    {
        /// <summary>
        /// Created in StartProcessingRun and read in GetClassCodeForProcessingRun, so it lives for
        /// one processing run.
        /// </summary>
        StringBuilder codeBuffer;
        CodeDomProvider codeDomProvider;

        /// <summary>
        /// Verifies that the processor is able to handle the supplied directive.
        /// </summary>
        /// <param name="directiveName">The name of the directive to check. Directive names are case insensitive.</param>
        /// <returns>Returns True if this processor supports the named directive; otherwise False.</returns>
        public override bool IsDirectiveSupported(string directiveName)
        {
            // Every directive name is accepted, so any custom directive in a template is handled
            // here and adds the same Params field.
            return true;
        }

        /// <summary>
        /// Invoked if this processor supports the named directive. Processes the directive with the specified name and arguments.
        /// </summary>
        /// <param name="directiveName">The name of the directive that requires processing.</param>
        /// <param name="arguments">The arguments found within the directive.</param>
        /// <remarks>Directive name and arguments are case insensitive.</remarks>
        public override void ProcessDirective(string directiveName, IDictionary<string, string> arguments)
        {
            CodeMemberField field = new CodeMemberField();
            // The generated field reads the "Params" slot of CallContext when the template class
            // is built, so the caller must call CallContext.SetData("Params", ...) on the same
            // async flow before running the template.
            CodeMethodInvokeExpression invokeExpr = new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(typeof(CallContext)), "GetData", new CodePrimitiveExpression("Params"));

            field.Name = "Params";
            field.Type = new CodeTypeReference(typeof(ProcessingParams));
            field.Attributes = MemberAttributes.Private;
            // The cast means a value stored under "Params" that is not a ProcessingParams makes
            // template construction throw; a missing value gives a null field.
            field.InitExpression = new CodeCastExpression(typeof(ProcessingParams), invokeExpr);

            // generate code
            CodeGeneratorOptions options = new CodeGeneratorOptions();
            options.BlankLinesBetweenMembers = true;
            options.IndentString = "    ";
            options.VerbatimOrder = true;
            options.BracingStyle = "C";

            // Writes into the shared buffer, so each directive in the template appends one more
            // field declaration; two directives would declare Params twice.
            using (StringWriter writer = new StringWriter(codeBuffer, CultureInfo.InvariantCulture))
            {
                // Fails with a null reference if called outside
                // StartProcessingRun/FinishProcessingRun, because FinishProcessingRun clears the
                // provider.
                this.codeDomProvider.GenerateCodeFromMember(field, writer, options);
            }
        }
        
        /// <summary>
        /// Completes processing of a run and cleans up allocated resources. This method is invoked last.
        /// </summary>
        public override void FinishProcessingRun()
        {
            // keep the reference to "codeBuffer" because "GetClassCodeForProcessingRun" is invoked afterwards
            this.codeDomProvider = null;
        }

        /// <summary>
        /// Called after a processing run to supply any miscelaneous code that should be included within the class definition in the processed output.
        /// </summary>
        /// <returns>A string containing code or an empty string.</returns>
        public override string GetClassCodeForProcessingRun()
        {
            return this.codeBuffer.ToString();
        }

        /// <summary>
        /// Called after a processing run to supply any initialization code that needs to occur after the contentsof GetClassCodeForProcessingRubn is inserted into the processed output.
        /// </summary>
        /// <returns>A string containing the initialization code or an emtpy string.</returns>
        public override string GetPostInitializationCodeForProcessingRun()
        {
            return String.Empty;
        }

        /// <summary>
        /// Called after a processing run to supply any initialization code that needs to occur after the contentsof GetClassCodeForProcessingRubn is inserted into the processed output.
        /// </summary>
        /// <returns>A string containing the initialization code or an emtpy string.</returns>
        public override string GetPreInitializationCodeForProcessingRun()
        {
            return String.Empty;
        }

        /// <summary>
        /// Called after a processing run to supply any references that should be included with the processed output.
        /// </summary>
        /// <remarks>The assembly containing the DirectiveProcessor class is always referenced.</remarks>
        /// <returns>A string array containin gthe assembly paths or an empty array.</returns>
        public override string[] GetReferencesForProcessingRun()
        {
            // The template assembly must reference this assembly so the generated code can see
            // ProcessingParams and CallContext.
            return new[] { this.GetType().Assembly.Location };
        }

        /// <summary>
        /// Called after a processing run to supply any imports that should be included with the processed output.
        /// </summary>
        /// <returns>A string array containing the namespaces to import of an empty array.</returns>
        public override string[] GetImportsForProcessingRun()
        {
            // Lets the generated field use ProcessingParams and CallContext without full names.
            return new[] { "GalsaZa.WebDav.VSCode.SampleGenerator" };
        }

        /// <summary>
        /// Starts a processing run.
        /// </summary>
        /// <param name="languageProvider">The <see cref="CodeDomProvider"/> that is being used to generate code.</param>
        /// <param name="templateContents">The template contents that is being process.</param>
        /// <param name="errors">Not used.<see cref="CompilerErrorCollection"/></param>
        public override void StartProcessingRun(CodeDomProvider languageProvider, String templateContents, CompilerErrorCollection errors)
        {
            this.codeDomProvider = languageProvider;
            // A fresh buffer per run keeps fields from an earlier template out of the next one.
            this.codeBuffer = new StringBuilder();
        }
    }
}
