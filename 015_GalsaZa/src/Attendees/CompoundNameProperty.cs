namespace Attendees {
using System;
using System.Linq;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
    /// <summary>
    /// Implements Name VCard property.<br/>
	/// See RFC 6350, Section http://tools.ietf.org/html/rfc6350#section-6.2.2
    /// </summary>
    internal class CompoundNameProperty : CalendarModel.ParameterTypePropertyBase<ExtendibleEnum>, IName3 {
        /// <summary>
        /// Five-part name held as a compound value, each part a list of strings.
        /// </summary>
        protected CompoundNameProperty(IRawProperty rp) : base(rp) {
        }
        /// <summary>
        /// Returns null for a null raw property; otherwise the new property is attached to the
        /// container.
        /// </summary>
        public new static CompoundNameProperty CreateWithContainer(IRawProperty rp, IComponent comp) {
            if (rp == null)
                return null;
            CompoundNameProperty out1 = new CompoundNameProperty(rp);
            ((CalendarModel.TypedPropertyBase<ExtendibleEnum>)out1).SetContainer(comp);
            return out1;
        }
        public void Init() {
            // Four semicolons give five empty parts, so every part index 0 to 4 exists.
            GetRawProperty().RawValue = new string(';', 4);
        }
        /// <summary>
        /// Wraps each single name as a one-item list; nulls become one-item lists holding null.
        /// </summary>
        public void SetName(string family, string given, string middle, string prefixes, string suffixes) {
            SetName(new string[] {
                family
            }, new string[] {
                given
            }, new string[] {
                middle
            }, new string[] {
                prefixes
            }, new string[] {
                suffixes
            });
        }
        /// <summary>
        /// The order here fixes the indexes 0 to 4 used by every getter and setter below.
        /// </summary>
        public void SetName(string[] familyName, string[] givenName, string[] additionalNames, string[] honoricPrefixes, string[] honoricSuffixes) {
            string[][] data = new[] {
                familyName,
                givenName,
                additionalNames,
                honoricPrefixes,
                honoricSuffixes
            };
            // Replaces all five parts in one assignment.
            GetRawProperty().CompoundValue = data;
        }
        /// <summary>
        /// Null lists are rejected with a FormatException; a list containing nulls is not.
        /// </summary>
        private void ValidateValues(string[] value, string name) {
            if (value == null)
                throw new FormatException("Property \"" + name + "\" can not be set to null");
        }
        /// <summary>
        /// Gets the family name or surname.
        /// </summary>
        public string[] GetFamilyNames() {
            return GetRawProperty().GetCompoundValueComponent(0);
        }
        /// <summary>
        /// Sets the family name or surname.
        /// </summary>
        public void SetFamilyNames(string[] value) {
            ValidateValues(value, "FamilyNames");
            GetRawProperty().SetCompoundValueComponent(0, value);
        }
        /// <summary>
        /// Gets the given names or first names.
        /// </summary>
        public string[] GetGivenNames() {
            return GetRawProperty().GetCompoundValueComponent(1);
        }
        /// <summary>
        /// Sets the given names or first names.
        /// </summary>
        public void SetGivenNames(string[] value) {
            ValidateValues(value, "GivenNames");
            GetRawProperty().SetCompoundValueComponent(1, value);
        }
        /// <summary>
        /// Gets the middle names.
        /// </summary>
        public string[] GetAdditionalNames() {
            return GetRawProperty().GetCompoundValueComponent(2);
        }
        /// <summary>
        /// Sets the middle names.
        /// </summary>
        public void SetAdditionalNames(string[] value) {
            ValidateValues(value, "AdditionalNames");
            GetRawProperty().SetCompoundValueComponent(2, value);
        }
        /// <summary>
        /// Gets the honorific prefixes.
        /// </summary>
        public string[] GetHonorificPrefixes() {
            return GetRawProperty().GetCompoundValueComponent(3);
        }
        /// <summary>
        /// Sets the honorific prefixes.
        /// </summary>
        public void SetHonorificPrefixes(string[] value) {
            ValidateValues(value, "HonoroficPrefixes");
            GetRawProperty().SetCompoundValueComponent(3, value);
        }
        /// <summary>
        /// Gets the honorific suffixes.
        /// </summary>
        public string[] GetHonorificSuffixes() {
            return GetRawProperty().GetCompoundValueComponent(4);
        }
        /// <summary>
        /// Sets the honorific suffixes.
        /// </summary>
        public void SetHonorificSuffixes(string[] value) {
            ValidateValues(value, "HonorificSuffixes");
            GetRawProperty().SetCompoundValueComponent(4, value);
        }
		/// <summary>
        /// Gets the family name or surname.
        /// </summary>
        public string GetFamilyName() {
			// Only the first family name is returned; null when the list is empty.
			return GetFamilyNames().FirstOrDefault();
		}
        /// <summary>
        /// Sets the family name or surname.
        /// </summary>
        public void SetFamilyName(string value) {
			// Replaces all family names with one; a null value passes the list check because the
			// array itself is not null.
			SetFamilyNames(new[]{value});
		}
        /// <summary>
        /// Gets the given names or first names.
        /// </summary>
        public string GetGivenName() {
			// Returns the first given name only.
			return GetGivenNames().FirstOrDefault();

        }
        /// <summary>
        /// Sets the given names or first names.
        /// </summary>
        public void SetGivenName(string value) {
			// Replaces all given names with the single value.
			SetGivenNames(new[]{value});
        }

        /// <summary>
        /// Gets the middle names.
        /// </summary>
        public string GetAdditionalName() {
            // Returns the first middle name only.
            return GetAdditionalNames().FirstOrDefault();
        }
        /// <summary>
        /// Sets the middle names.
        /// </summary>
        public void SetAdditionalName(string value) {
			// Replaces all middle names with the single value.
			SetAdditionalNames(new[]{value});
        }
        /// <summary>
        /// Gets the honorific prefixes.
        /// </summary>
        public string GetHonorificPrefix() {
            // Returns the first prefix only.
            return GetHonorificPrefixes().FirstOrDefault();
        }
        /// <summary>
        /// Sets the honorific prefixes.
        /// </summary>
        public void SetHonorificPrefix(string value) {
            // Replaces all prefixes with the single value.
            SetHonorificPrefixes(new[]{value});
}
        /// <summary>
        /// Gets the honorific suffixes.
        /// </summary>
        public string GetHonorificSuffix() {
            // Returns the first suffix only.
            return GetHonorificSuffixes().FirstOrDefault();
        }
        /// <summary>
        /// Sets the honorific suffixes.
        /// </summary>
        public void SetHonorificSuffix(string value) {
            // Replaces all suffixes with the single value.
            SetHonorificSuffixes(new[]{value});
        }
    }
}
