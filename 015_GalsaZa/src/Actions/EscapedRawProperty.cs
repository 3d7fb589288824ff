/*
 * Supplies the escape and unescape tables, quote-exempt parameter names and quote-trigger
 * characters that the EscapedProperty base works from, and sends value reads and writes through
 * its unescape and escape steps. Callers get and set plain text while the raw value holds the
 * escaped form.
 */
using System;
using CalendarValues;

namespace Actions
{
    /// <summary>
    /// Raw property, which escapes its value and parameters.
    /// </summary>
    internal class EscapedRawProperty : EscapedProperty
    {
        /// <summary>
        /// Each row pairs plain text with its escaped form. The backslash row comes first, so if
        /// the rows are applied in order, backslashes added by later rows are not doubled again.
        /// </summary>
        private readonly string[,] valueEscapeTable = new string[,] { { "\\", "\\\\" }, { "\r\n", "\\n" }, { "\n", "\\n" }, { ";", "\\;" }, { ",", "\\," } };
        /// <summary>
        /// Both \n and \N read back as Environment.NewLine, so text written with a bare \n returns
        /// with the platform newline.
        /// </summary>
        private readonly string[,] valueUnescapeTable = new string[,] { { Environment.NewLine, "\\n" }, { Environment.NewLine, "\\N" }, { ";", "\\;" }, { ",", "\\," }, { "\\", "\\\\" } };
        /// <summary>
        /// Parameter values use caret escapes: a caret doubles, a double quote becomes ^' and
        /// either newline form becomes ^n.
        /// </summary>
        private readonly string[,] parameterEscapeTable = new string[,] { { "^", "^^" }, { "\"", "^'" }, { "\r\n", "^n" }, { "\n", "^n" } };
        private readonly string[,] parameterUnescapeTable = new string[,] { { Environment.NewLine, "^n" }, { "\"", "^'" }, { "^", "^^" } };
        private readonly string[] quoteExemptValues = new string[] { "ALTREP", "DELEGATED-FROM", "DELEGATED-TO", "DIR", "MEMBER", "SENT-BY" };
        private readonly char[] quoteTriggerChars = new char[] { ';', ',', ':' };

        public EscapedRawProperty()
        { }

        protected override string[,] GetValueEscapeTable()
        {
            return valueEscapeTable;
        }

        protected override string[,] GetValueUnescapeTable()
        {
            return valueUnescapeTable;
        }

        protected override string[,] GetParameterEscapeTable()
        {
            return parameterEscapeTable;
        }

        protected override string[,] GetParameterUnescapeTable()
        {
            return parameterUnescapeTable;
        }

        protected override string[] GetQuoteExemptValues()
        {
            return quoteExemptValues;
        }

        protected override char[] GetQuoteTriggerChars()
        {
            return quoteTriggerChars;
        }

        public override string GetValue()
        {
            return UnescapeValue(GetRawValue());
        }

        public override void SetValue(string value)
        {
            SetRawValue(EscapeValue(value));
        }
    }

    /// <summary>
    /// Default raw property with escaping.
    /// </summary>
    internal class DefaultEscapedRawProperty : EscapedRawProperty
    {
        public DefaultEscapedRawProperty()
        { }
    }
}
