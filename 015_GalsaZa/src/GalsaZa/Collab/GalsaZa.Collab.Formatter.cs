/*
 * Base for formatters that plug into the .NET IFormatter interface and share value-escaping
 * helpers. IFormatter.Serialize routes a single component or a sequence of components to the
 * class's own Serialize overloads, and Deserialize forwards the same way. The escape and unescape
 * helpers for property and parameter values pick an escaper object by version string and delegate
 * to its EscapedProperty methods. Fixed part-name arrays give the slot order for structured values
 * such as names, addresses, geo positions and organizations, and GetTypeNameForValue maps a
 * property name to a value type name.
 */
using System.Linq;


namespace GalsaZa.Collab {
    public abstract partial class Formatter : System.Runtime.Serialization.IFormatter {
        /// <summary>
        /// Resolver that turns names into components. The internal constructor replaces this
        /// default, and ResolveComponent is virtual, so a derived resolver can change the mapping.
        /// </summary>
        internal CalendarValues.ComponentResolver componentFactory = new CalendarValues.ComponentResolver();
        /// <summary>
        /// Initializes a new instance of the Formatter class.
        /// </summary>
        public Formatter() {
            LicenseValidator.b();
            // The context defaults to all streaming states; the explicit IFormatter.Context setter
            // can replace it.
            context = new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.All);
        }
        /// <summary>
        /// Initializes a new instance of the Formatter class.
        /// </summary>
        internal Formatter(CalendarValues.ComponentResolver componentFactory) {
            LicenseValidator.b();
            // The given resolver is stored as is, replacing the default instance.
            this.componentFactory = componentFactory;
            context = new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.All);
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Runtime.Serialization.SerializationBinder binder;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Runtime.Serialization.StreamingContext context;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Runtime.Serialization.ISurrogateSelector surrogateSelector;

        public abstract string SerializeProperty(string name, IProperty property);

        System.Runtime.Serialization.SerializationBinder System.Runtime.Serialization.IFormatter.Binder {
            get {
                return this.binder;
            }
            set {
                this.binder = value;
            }
        }
        System.Runtime.Serialization.StreamingContext System.Runtime.Serialization.IFormatter.Context {
            get {
                return this.context;
            }
            set {
                this.context = value;
            }
        }
        System.Runtime.Serialization.ISurrogateSelector System.Runtime.Serialization.IFormatter.SurrogateSelector {
            get {
                return this.surrogateSelector;
            }
            set {
                this.surrogateSelector = value;
            }
        }
        object System.Runtime.Serialization.IFormatter.Deserialize(System.IO.Stream serializationStream) {
            return this.Deserialize(serializationStream);
        }

        void System.Runtime.Serialization.IFormatter.Serialize(System.IO.Stream serializationStream, object obj) {
            // The single-component check comes before the sequence check, so an object that
            // implements both is serialized as one component.
            IComponent component = obj as IComponent;
            System.Collections.Generic.IEnumerable<IComponent> components = obj as System.Collections.Generic.IEnumerable<IComponent>;
            if (component != null) {
                this.Serialize(serializationStream, component);
            } else if (components != null) {
                this.Serialize(serializationStream, components);
            } else {
                // Any other object ends here, null included.
                throw new System.ArgumentException("Parameter must be of type IComponent", "davComponent");
            }
        }

        /// <summary>
        /// Array positions fix the slot each part name fills in a structured value; for example,
        /// given-name is index 1 in NameParts and locality is index 3 in AddressParts.
        /// </summary>
        protected string[] NameParts = new string[] { "family-name", "given-name", "additional-name", "honorific-prefix", "honorific-suffix" };
        protected string[] AddressParts = new string[] { "post-office-box", "extended-address", "street-address", "locality", "region", "postal-code", "country-name" };
        protected string[] GeoParts = new string[] { "latitude", "longitude" };
        protected string[] OrgParts = new string[] { "organization-name", "organization-unit" };
        protected void GetStructuredValueForComponent(string[] parts, string compName, string compValue, string compVersion, string delimeter, ref string[] structValue) {
            for (int i = 0; i < parts.Count(); i++) {
                if (parts[i].Equals(compName, System.StringComparison.InvariantCultureIgnoreCase)) {
                    // Each part name that matches, ignoring case, gets the unescaped value, and a
                    // slot that already has text gets the delimiter and then the value appended.
                    // For example, given-name receiving Ann and then Marie with delimiter , ends
                    // as Ann,Marie. structValue must have a slot at every matched index, or this
                    // line throws.
                    structValue[i] += !string.IsNullOrEmpty(structValue[i]) ? delimeter + this.UnescapePropertyValue(compVersion, compValue) : this.UnescapePropertyValue(compVersion, compValue);
                }
            }
        }
        protected object GetPropertyObjectByVersion(string version) {
            // Any version other than exactly 3.0 or 4.0, null included, keeps this
            // SemicolonEscaper. The comparison is ordinal, so 4 or 4.00 also land here.
            CalendarValues.EscapedProperty p = new Actions.SemicolonEscaper();
            if (version == "3.0") {
                p = new Actions.TextListEscaper();
            } else if (version == "4.0") {
                p = new CalendarModel.CaretEscaper();
            }
            return p;
        }
        protected string EscapePropertyValue(string version, string value) {
            // Each helper builds a fresh escaper per call and uses only its tables, so these
            // helpers never trigger the quoted-printable marking, which only the value setters
            // run.
            CalendarValues.EscapedProperty prop = (CalendarValues.EscapedProperty)this.GetPropertyObjectByVersion(version);
            return prop.EscapeValue(value);
        }
        protected string UnescapePropertyValue(string version, string value) {
            CalendarValues.EscapedProperty prop = (CalendarValues.EscapedProperty)this.GetPropertyObjectByVersion(version);
            return prop.UnescapeValue(value);
        }
        protected string EscapeParameterValue(string version, string name, string value) {
            CalendarValues.EscapedProperty prop = (CalendarValues.EscapedProperty)this.GetPropertyObjectByVersion(version);
            // Quoting depends on the parameter name as well as the value, so the name is passed
            // through.
            return prop.EscapeParameter(name, value);
        }
        protected string UnescapeParameterValue(string version, string name, string value) {
            CalendarValues.EscapedProperty prop = (CalendarValues.EscapedProperty)this.GetPropertyObjectByVersion(version);
            return prop.UnescapeParameter(name, value);
        }
        protected string GetTypeNameForValue(string name) {
            // Lookups are ordinal and case-sensitive, so bday falls through to text. The lists
            // share no names, so the order of the checks does not change the result.
            string[] dateArr = new string[] { "BDAY", "ANNIVERSARY" };
            string[] languageArr = new string[] { "LANG" };
            string[] intArr = new string[] { "PREF", "ALTID", "PID" };
            string[] uriArr = new string[] { "SOURCE", "IMPP", "TZ", "MEMBER", "LOGO", "PHOTO", "GEO", "TEL", "RELATED", "SOUND", "UID", "URL", "KEY", "MEDIATYPE", "FBURL", "CALADRURI", "CALURI" };
            // This holds only the empty string, so an empty property name maps to float, while
            // null matches no list and yields text.
            string[] floatArr = new string[] { "" };
            string[] timestampArr = new string[] { "REV" };
            if (dateArr.Contains(name)) {
                return "date-and-or-time";
            } else if (languageArr.Contains(name)) {
                return "language-tag";
            } else if (intArr.Contains(name)) {
                return "integer";
            } else if (uriArr.Contains(name)) {
                return "uri";
            } else if (floatArr.Contains(name)) {
                return "float";
            } else if (timestampArr.Contains(name)) {
                return "timestamp";
            } else return "text";
        }
    }
}
