namespace Attendees {
    using GalsaZa.Collab;
    using GalsaZa.Collab.Card;
    using System;
    /// <summary>
    /// Implements Name VCard property.<br/>
	/// See RFC 6350, Section http://tools.ietf.org/html/rfc6350#section-6.2.2
    /// </summary>
    internal partial class NameProperty : CalendarModel.TypedPropertyBase<ExtendibleEnum>, IName2 {
		/// <summary>
		/// Reverses escaping within each split name part.
		/// </summary>
		private Actions.SemicolonEscaper unescaper = new Actions.SemicolonEscaper();
		protected NameProperty(IRawProperty rp) : base(rp) {
		}
		/// <summary>
		/// Returns null for a null raw property; otherwise the new property is attached to the
		/// container.
		/// </summary>
		public new static NameProperty CreateWithContainer(IRawProperty rp, IComponent comp) {
			if (rp == null)
				return null;
			NameProperty out1 = new NameProperty(rp);
			out1.SetContainer(comp);
			return out1;
		}
        public void Init() {
        }
        /// <summary>
        /// Order matches the five N parts: family, given, middle, prefixes, suffixes.
        /// </summary>
        public void SetName(string family, string given, string middle, string prefixes, string suffixes) {
        	SetComponents(new[]{
				family,
				given,
				middle,
				prefixes,
				suffixes
			});
        }
        /// <summary>
        /// Single-part setters reject null with a FormatException; SetName does not check its
        /// parts.
        /// </summary>
        private void ValidateValue(string value, string name) {
            if ((object) value == null)
                throw new FormatException("Property \"" + name + "\" can not be set to null");
        }
        /// <summary>
        /// Gets the family name(s) or surname(s).
        /// </summary>
        public string GetFamilyName() {
            return GetComponent(0);
        }
        /// <summary>
        /// Sets the family name(s) or surname(s).
        /// </summary>
        public void SetFamilyName(string value) {
            ValidateValue(value, "FamilyName");
            SetComponent(0, value);
        }
        /// <summary>
        /// Gets the given names or first name(s).
        /// </summary>
        public string GetGivenName() {
            return GetComponent(1);

        }
        /// <summary>
        /// Sets the given names or first name(s).
        /// </summary>
        public void SetGivenName(string value) {
            ValidateValue(value, "GivenName");
            SetComponent(1, value);
        }
        /// <summary>
        /// Gets the middle name(s).
        /// </summary>
        public string GetAdditionalName() {
            return GetComponent(2);
        }
        /// <summary>
        /// Sets the middle name(s).
        /// </summary>
        public void SetAdditionalName(string value) {
            ValidateValue(value, "AdditionalNamesList");
            SetComponent(2, value);
        }
        /// <summary>
        /// Gets the honorific prefix(es).
        /// </summary>
        public string GetHonorificPrefix() {
            return GetComponent(3);
        }
        /// <summary>
        /// Sets the honorific prefix(es).
        /// </summary>
        public void SetHonorificPrefix(string value) {
            ValidateValue(value, "HonorificPrefix");
            SetComponent(3, value);
        }
        /// <summary>
        /// Gets the honorific suffix(es).
        /// </summary>
        public string GetHonorificSuffix() {
            return GetComponent(4);
        }
        /// <summary>
        /// Sets the honorific suffix(es).
        /// </summary>
        public void SetHonorificSuffix(string value) {
            ValidateValue(value, "HonorificSuffix");
            SetComponent(4, value);
        }
		/// <summary>
        /// Returns N component or null if there is no component with such index.
        /// </summary>
        private string GetComponent(int index) {
            // Only unescaped semicolons separate parts, so "a\;b" stays one part.
            string[] array1 = SplitUnescaped(GetRawProperty().RawValue);
            // A part past the end gives null, e.g. index 4 of "Doe;John" is null.
            if (array1.Length <= index)
                return null;
			return unescaper.UnescapeValue(array1[index]);
		}
		/// <summary>
		/// Splits on semicolons that are not preceded by an escaping backslash.
		/// </summary>
		private static string[] SplitUnescaped(string value) {
			System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
			int start = 0;
			for (int i = 0; i < value.Length; i++) {
				if (value[i] == '\\') {
					i++;
					continue;
				}
				if (value[i] == ';') {
					parts.Add(value.Substring(start, i - start));
					start = i + 1;
				}
			}
			parts.Add(value.Substring(start));
			return parts.ToArray();
		}
    }
}
