/*
 * Holds one property's value in its escaped wire form and exposes it as plain text, a
 * ';'-separated structured list, a ','-separated list, or ';' groups of ',' lists. Getters split
 * the raw value on the delimiter and unescape each piece. Setters escape each piece, join the
 * pieces, store the result and then may add an ENCODING parameter through ApplyQuotedPrintable.
 * Escape and quoting rules come from six virtual table methods that return empty data here, so the
 * base class escapes and quotes nothing until a subclass overrides them.
 */
using System.Linq;

namespace CalendarValues {
    internal abstract class EscapedProperty : GalsaZa.Collab.IRawProperty {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private object tag;

        [System.Runtime.CompilerServices.SpecialName]
        protected virtual string[,] GetValueEscapeTable() {
            return new string[0, 0];
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual string[,] GetValueUnescapeTable() {
            return new string[0, 0];
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected virtual string[,] GetParameterEscapeTable() {
            return new string[0, 0];
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual string[,] GetParameterUnescapeTable() {
            return new string[0, 0];
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected virtual string[] GetQuoteExemptValues() {
            return new string[0];
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual char[] GetQuoteTriggerChars() {
            return new char[0];
        }
        /// <summary>
        /// Stored escaped form. Every typed view is derived from it again on each read, so nothing
        /// is cached.
        /// </summary>
        private string rawValue = string.Empty;
        /// <summary>
        /// SortIndex reads -1 until SetIndex is called.
        /// </summary>
        private int index = -1;
        private GalsaZa.Collab.ParameterList parameters = new GalsaZa.Collab.ParameterList();

        [System.Runtime.CompilerServices.SpecialName]
        public GalsaZa.Collab.ParameterList GetParameters() {
            return parameters;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetParameters(GalsaZa.Collab.ParameterList value) {
            parameters = value;
        }
        protected readonly char[] separators = new char[] {';', ':', ','};

        public GalsaZa.Collab.ParameterList Parameters { get { return GetParameters(); } set { SetParameters(value); } }

        public string RawValue { get { return GetRawValue(); } set { SetRawValue(value); } }

        public string TextValue { get { return GetValue(); } set { SetValue(value); } }

        public string[] StructuredValue { get { return GetStructuredValues(); } set { SetStructuredValues(value); } }

        public string[] ListValue { get { return GetCommaValues(); } set { SetCommaValues(value); } }

        public string[][] CompoundValue { get { return GetCompoundValues(); } set { SetCompoundValues(value); } }

        public int SortIndex { get { return GetIndex(); } set { SetIndex(value); } }
        [System.Runtime.CompilerServices.SpecialName]
        public string GetRawValue() {
            return rawValue;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetRawValue(string value) {
            rawValue = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string[][] GetCompoundValues() {
            // There is no empty check here, unlike the list getters. An empty raw value splits
            // into one empty piece, so the result is one group holding one empty string. For
            // example, raw a,b;c gives [[a,b],[c]].
            string[] strArray = this.SplitUnescaped(rawValue, ';');
            string[][] strArray2 = new string[strArray.Length][];
            for (int i = 0; i < strArray2.Length; i++) {
                string[] strArray3 = this.SplitUnescaped(strArray[i], ',');
                for (int j = 0; j < strArray3.Length; j++) {
                    strArray3[j] = this.UnescapeValue(strArray3[j]);
                }
                strArray2[i] = strArray3;
            }
            return strArray2;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetCompoundValues(string[][] propertyValues) {
            // The passed jagged array is overwritten element by element with escaped strings, so
            // the caller sees escaped values in it afterwards.
            string[] strArray = new string[propertyValues.Length];
            for (int i = 0; i < propertyValues.Length; i++) {
                for (int j = 0; j < propertyValues[i].Length; j++) {
                    propertyValues[i][j] = this.EscapeValue(propertyValues[i][j]);
                }
                strArray[i] = string.Join(",", propertyValues[i]);
            }
            // With empty tables, [[a,b],[c]] joins to a,b;c, the inverse of GetCompoundValues.
            rawValue = string.Join(";", strArray);
            EscapedProperty.ApplyQuotedPrintable(rawValue, this);
        }

        public string[] GetCompoundValueComponent(int compNum) {
            // Each read splits the whole raw value again. An index outside the groups, negative
            // included, gives a single empty string instead of throwing.
            try {
                return this.GetCompoundValues()[compNum];
            } catch (System.IndexOutOfRangeException) {
                return new string[] {string.Empty};
            }
        }
        public void SetCompoundValueComponent(int compNum, string[] compValue) {
            // Goes through the unescaped groups, so SetCompoundValues re-escapes every group and
            // not just the replaced one. A compNum outside the range throws
            // IndexOutOfRangeException, since nothing catches it here, and compValue itself is
            // overwritten with escaped strings.
            string[][] propValComponents = this.GetCompoundValues();
            propValComponents[compNum] = compValue;
            this.SetCompoundValues(propValComponents);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string[] GetCommaValues() {
            // A null or empty raw value yields an empty array rather than one empty element.
            if (string.IsNullOrEmpty(rawValue)) return new string[0];
            string[] strArray = this.SplitUnescaped(rawValue, ',');
            for (int i = 0; i < strArray.Length; i++) {
                strArray[i] = this.UnescapeValue(strArray[i]);
            }
            return strArray;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetCommaValues(string[] value) {
            // The caller's array is escaped in place before joining. Null elements pass through
            // EscapeValue unchanged and join as empty text.
            for (int i = 0; i < value.Length; i++) {
                value[i] = this.EscapeValue(value[i]);
            }
            rawValue = string.Join(",", value);
            EscapedProperty.ApplyQuotedPrintable(rawValue, this);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual string[] GetStructuredValues() {
            if (string.IsNullOrEmpty(rawValue)) return new string[0];
            string[] strArray = this.SplitUnescaped(rawValue, ';');
            for (int i = 0; i < strArray.Length; i++) {
                strArray[i] = this.UnescapeValue(strArray[i]);
            }
            return strArray;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetStructuredValues(string[] value) {
            for (int i = 0; i < value.Length; i++) {
                value[i] = this.EscapeValue(value[i]);
            }
            rawValue = string.Join(";", value);
            EscapedProperty.ApplyQuotedPrintable(rawValue, this);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual string GetValue() {
            // The plain text view is the raw value itself, with no unescaping at this level.
            return rawValue;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetValue(string value) {
            rawValue = value;
            // Unlike SetRawValue, this setter also runs the quoted-printable check on the new
            // value.
            EscapedProperty.ApplyQuotedPrintable(rawValue, this);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetIndex() {
            return index;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetIndex(int value) {
            index = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual object GetTag() {
            return tag;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetTag(object value) {
            tag = value;
        }

        /// <summary>
        /// Only marks the property. When a SemicolonEscaper's value holds a line ending or line
        /// feed and no encoding is declared, it sets ENCODING to QUOTED-PRINTABLE; the value string
        /// itself is not encoded here.
        /// </summary>
        public static void ApplyQuotedPrintable(string s, GalsaZa.Collab.IRawProperty property) {
            // This is an exact type comparison, so subclasses of SemicolonEscaper and every other
            // escaper return at once.
            if (property.GetType() != typeof(Actions.SemicolonEscaper)) return;
            // An ENCODING parameter that is already present, whatever its value, is left
            // untouched.
            if (property.Parameters["ENCODING"].Count() != 0) return;
            // Values under the empty parameter name count as a declared encoding when they include
            // QUOTED-PRINTABLE, BASE64 or 8BIT, and that also stops the marking.
            if (property.Parameters[""].Count() != 0 && (property.Parameters[""].Contains("QUOTED-PRINTABLE") || property.Parameters[""].Contains("BASE64") || property.Parameters[""].Contains("8BIT"))) return;
            if (s.Contains(SpecialChars.LineEnding) || s.Contains<char>(SpecialChars.LineFeed)) property.Parameters["ENCODING"] = new string[] {"QUOTED-PRINTABLE"};
        }

        public virtual string EscapeValue(string value) {
            if (string.IsNullOrEmpty(value)) return value;
            // Rows apply in order, each Replace working on the previous result, so a later row
            // also rewrites text produced by an earlier one.
            for (int i = 0; i < this.GetValueEscapeTable().GetLength(0); i++) {
                value = value.Replace(this.GetValueEscapeTable()[i, 0], this.GetValueEscapeTable()[i, 1]);
            }
            return value;
        }
        public virtual string UnescapeValue(string value) {
            // Null and empty input pass through unchanged, as in all four escape methods.
            if (string.IsNullOrEmpty(value)) return value;
            for (int i = 0; i < this.GetValueUnescapeTable().GetLength(0); i++) {
                value = value.Replace(this.GetValueUnescapeTable()[i, 1], this.GetValueUnescapeTable()[i, 0]);
            }
            return value;
        }
        public virtual string EscapeParameter(string name, string value) {
            if (string.IsNullOrEmpty(value)) return value;
            for (int i = 0; i < this.GetParameterEscapeTable().GetLength(0); i++) {
                value = value.Replace(this.GetParameterEscapeTable()[i, 0], this.GetParameterEscapeTable()[i, 1]);
            }
            // Quoting comes after table escaping, so trigger characters are looked for in the
            // escaped value. For example, if ':' is a trigger, a:b comes back wrapped in double
            // quotes.
            if (this.RequiresQuotes(name, value)) {
                return string.Format("\"{0}\"", value);
            }
            return value;
        }
        public virtual string UnescapeParameter(string name, string value) {
            if (string.IsNullOrEmpty(value)) {
                return value;
            }
            // Only one enclosing pair of double quotes is stripped, and only when both ends carry
            // one; a lone quote character of length 1 is kept.
            if (value.Length >= 2 && (value.EndsWith("\"") && value.StartsWith("\""))) {
                value = value.Substring(1, value.Length - 2);
            }
            for (int i = 0; i < this.GetParameterUnescapeTable().GetLength(0); i++) {
                value = value.Replace(this.GetParameterUnescapeTable()[i, 1], this.GetParameterUnescapeTable()[i, 0]);
            }
            return value;
        }

        /// <summary>
        /// True when c begins the unescaped side of any value-escape row, meaning the subclass
        /// escapes that delimiter and a plain split could cut inside escaped text.
        /// </summary>
        private bool IsEscapedSeparator(char c) {
            for (int i = 0; i < this.GetValueEscapeTable().GetLength(0); i++) {
                if (this.GetValueEscapeTable()[i, 0][0] == c) return true;
            }
            return false;
        }
        private bool RequiresQuotes(string name, string value) {
            return this.GetQuoteExemptValues().Contains(name) || value.IndexOfAny(this.GetQuoteTriggerChars()) >= 0;
        }
        private string[] SplitUnescaped(string s, char d) {
            string[] strArray;
            // Splits only at delimiters not preceded by a backslash; for example, a\;b;c gives
            // a\;b and c. Without a matching row, String.Split cuts at every delimiter, backslash
            // or not.
            if (this.IsEscapedSeparator(d)) strArray = System.Text.RegularExpressions.Regex.Split(s, @"(?<!([\\]))" + d.ToString());
            else strArray = s.Split(d);
            return strArray;
        }
    }
}
