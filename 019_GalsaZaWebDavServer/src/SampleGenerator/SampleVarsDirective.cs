/*
 * SampleVarsDirective gives T4 templates access to the generation settings. For each directive, it
 * writes a private field named Params of type ProcessingParams, initialized from
 * CallContext.LogicalGetData("Params"). StartProcessingRun must run first, because it sets the
 * provider and a fresh buffer. ProcessDirective then appends to that buffer, and
 * GetClassCodeForProcessingRun returns the collected text. References and imports point at this
 * assembly and namespace so the field's type resolves in the generated class.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.CodeDom.Compiler;
using Microsoft.VisualStudio.TextTemplating;
using System.CodeDom;
using System.IO;
using System.Runtime.Remoting.Messaging;

namespace GalsaZa.WebDav.Server.SampleGenerator
{
    public class SampleVarsDirective : DirectiveProcessor
    {
        StringBuilder codeBuffer;
        CodeDomProvider codeDomProvider;

        /// <summary>
        /// Accepts any directive name.
        /// </summary>
        public override bool IsDirectiveSupported(String directiveName)
        {
            return true;
        }

        public override void StartProcessingRun(CodeDomProvider languageProvider, String templateContents, CompilerErrorCollection errors)
        {
            codeDomProvider = languageProvider;
            codeBuffer = new StringBuilder();
        }

        /// <summary>
        /// The directive name and arguments are not used. Each call writes one more field named
        /// Params into the buffer.
        /// </summary>
        public override void ProcessDirective(String directiveName, IDictionary<String, String> arguments)
        {
            CodeMemberField field = new CodeMemberField();

            // Give the member a name
            field.Name = "Params";

            CodeTypeReferenceExpression typeRef = new CodeTypeReferenceExpression(typeof(CallContext));

            CodeMethodInvokeExpression getDataInvoke = new CodeMethodInvokeExpression(typeRef, "LogicalGetData", new CodePrimitiveExpression("Params"));

            // Set the type
            field.Type = new CodeTypeReference(typeof(ProcessingParams));

            field.Attributes = MemberAttributes.Private;

            // The cast is needed because LogicalGetData returns object. If nothing is stored under
            // "Params", the field is null in the template.
            field.InitExpression = new CodeCastExpression(typeof(ProcessingParams), getDataInvoke);

            // Generated code uses C bracing, with braces on their own lines and four-space
            // indents.
            CodeGeneratorOptions options = new CodeGeneratorOptions();
            options.BlankLinesBetweenMembers = true;
            options.IndentString = "    ";
            options.VerbatimOrder = true;
            options.BracingStyle = "C";

            // The StringWriter wraps codeBuffer, so the member text is appended straight into the
            // buffer.
            using (StringWriter writer = new StringWriter(codeBuffer, System.Globalization.CultureInfo.InvariantCulture))
            {
                codeDomProvider.GenerateCodeFromMember(field, writer, options);
            }
        }

        public override void FinishProcessingRun()
        {
            // Only the provider is released. The buffer is kept so that
            // GetClassCodeForProcessingRun can still return the fields.
            codeDomProvider = null;
        }
        public override string GetClassCodeForProcessingRun()
        {
            return this.codeBuffer.ToString();
        }

        public override string GetPreInitializationCodeForProcessingRun()
        {
            return string.Empty;
        }

        public override String GetPostInitializationCodeForProcessingRun()
        {
            return String.Empty;
        }

        public override String[] GetReferencesForProcessingRun()
        {
            // References this assembly so that ProcessingParams compiles in the generated class.
            return new string[] { this.GetType().Assembly.Location };
        }

        public override String[] GetImportsForProcessingRun()
        {
            return new string[] { this.GetType().Namespace };
        }
    }
}
