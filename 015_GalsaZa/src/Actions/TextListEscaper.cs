/*
 * Gives the EscapedProperty base its value escape and unescape tables and its quote trigger
 * characters. GetValue and SetValue go through UnescapeValue and EscapeValue, so callers work with
 * plain text.
 */
using System;
using CalendarValues;

namespace Actions
{
    /// <summary>
    /// Raw property of vCard 3.0 (RFC 2426): backslash escapes in values, parameter values quoted
    /// when they hold a separator.
    /// </summary>
    internal class TextListEscaper : EscapedProperty
    {
        /// <summary>
        /// If applied top to bottom, the backslash entry comes first so that backslashes added by
        /// later entries are not doubled. CRLF comes before LF so it becomes a single \n.
        /// </summary>
        private readonly string[,] valueEscapeTable = new string[,] { { "\\", "\\\\" }, { "\r\n", "\\n" }, { "\n", "\\n" }, { ";", "\\;" }, { ",", "\\," } };
        /// <summary>
        /// Both \n and \N read back as Environment.NewLine. Backslash is last, so "\\," reads back
        /// as a backslash and not as a comma.
        /// </summary>
        private readonly string[,] valueUnescapeTable = new string[,] { { Environment.NewLine, "\\n" }, { Environment.NewLine, "\\N" }, { ";", "\\;" }, { ",", "\\," }, { "\\", "\\\\" } };
        private readonly char[] quoteTriggerChars = new char[] { ';', ',', ':' };

        protected override string[,] GetValueEscapeTable()
        {
            return valueEscapeTable;
        }

        protected override string[,] GetValueUnescapeTable()
        {
            return valueUnescapeTable;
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
}
