/*
 * Reads and writes the vCard gender value as a raw string made of a sex letter, optionally
 * followed by a semicolon and identity text. GetGender and SetPreferenceLevel handle the letter,
 * and GetExtension and SetExtension handle the text after the first semicolon. Each setter
 * rebuilds the whole raw value and keeps the other part, so the two parts can be set in either
 * order. The identity text is escaped and unescaped through the raw property read as a
 * CalendarValues.EscapedProperty.
 */
namespace CalendarModel {
using System;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
    /// <summary>
    /// Implements Gender VCard property.<br/>
	/// See RFC 6350, Section http://tools.ietf.org/html/rfc6350#section-6.2.7
    /// </summary>
    internal class GenderProperty : Actions.ExtendedPropertyBase<ExtendibleEnum>, IGender4 {
        protected GenderProperty(IRawProperty rp) : base(rp) {
        }
        public new static GenderProperty CreateWithContainer(IRawProperty rp, IComponent comp) {
            if (rp == null)
                return null;
            GenderProperty out1 = new GenderProperty(rp);
            ((TypedPropertyBase<ExtendibleEnum>)out1).SetContainer(comp);
            return out1;
        }
        /// <summary>
        /// Gets the gender.
        /// </summary>
        public Gender? GetGender() {
            // A null or empty raw value has no gender, so the getter returns null instead of
            // reading a first character.
            if (string.IsNullOrEmpty(GetRawProperty().RawValue))
                return null;
            string string1;
            // Only the first character counts, upper-cased: "f;woman" gives "F" and then Female.
            string1 = GetRawProperty().RawValue.Substring(0, 1).ToUpper();
            if (string1 != null) {
                switch (string1) {
                case "M":
                    return Gender.Male;
                case "F":
                    return Gender.Female;
                case "O":
                    return Gender.Other;
                case "N":
                    return Gender.None;
                case "U":
                    return Gender.Unknown;
                }
            }
            // A first letter outside M, F, O, N and U, such as "X", also gives null.
            return null;
        }
        /// <summary>
        /// Sets the gender.
        /// </summary>
        public void SetPreferenceLevel(Gender? value) {
            // A null gender leaves the sex part empty, so the value becomes "" or ";text".
            string data1 = "";
            if ((value != null)) {
                switch(value.Value) {
                case Gender.Male:
                    data1 = "M";
                    break;
                case Gender.Female:
                    data1 = "F";
                    break;
                case Gender.Other:
                    data1 = "O";
                    break;
                case Gender.None:
                    data1 = "N";
                    break;
                case Gender.Unknown:
                    data1 = "U";
                    break;
                }
            }
            // The extension is read before the raw value is overwritten on the next line, which
            // would otherwise lose it.
            String string1 = GetExtension();
            GetRawProperty().RawValue = data1;
            if (string1 != null) {
                IRawProperty rawProperty1;
                string value1 = (rawProperty1 = GetRawProperty()).RawValue;
                // Example: Female with the stored extension "woman" gives "F;woman".
                rawProperty1.RawValue = value1 + ";" + string1;
            }
        }
        /// <summary>
        /// Gets the gender identity text.
        /// </summary>
        public string GetExtension() {
            if (string.IsNullOrEmpty(GetRawProperty().RawValue))
                return null;
            // Only the first semicolon separates the sex letter from the identity text.
            int index1 = GetRawProperty().RawValue.IndexOf(';');
            if (index1 == -1)
                return null;
            // A trailing semicolon, as in "M;", yields an empty string, while no semicolon at all
            // yields null.
            if (index1 + 1 == GetRawProperty().RawValue.Length)
                return "";
            var string1 = (GetRawProperty() as CalendarValues.EscapedProperty).UnescapeValue(GetRawProperty().RawValue.Substring(index1 + 1));
            return string1;
        }
        /// <summary>
        /// Sets the gender identity text.
        /// </summary>
        public void SetExtension(string value) {
            // The sex part defaults to empty and stays empty when the value starts with a
            // semicolon (index 0).
            string data1 = "";
            if (string.IsNullOrEmpty(GetRawProperty().RawValue))
                data1 = "";
            else {
                int index1 = GetRawProperty().RawValue.IndexOf(';');
                // Only the text before the first semicolon is kept: "M;old" becomes "M" before any
                // new text is appended.
                if (index1 > 0)
                    data1 = GetRawProperty().RawValue.Substring(0, index1);
                else if (index1 == -1)
                    data1 = GetRawProperty().RawValue;
            }
            GetRawProperty().RawValue = data1;
            // A null value drops the identity text and its semicolon, while "" keeps a bare "M;".
            if (value != null) {
                IRawProperty rawProperty1;
                string value1 = (rawProperty1 = GetRawProperty()).RawValue;
                rawProperty1.RawValue = value1 + ";" + (GetRawProperty() as CalendarValues.EscapedProperty).EscapeValue(value);
            }
        }
    }
}
