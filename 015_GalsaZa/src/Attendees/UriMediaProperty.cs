namespace Attendees {
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using GalsaZa.Collab;
    using GalsaZa.Collab.Card;
        /// <summary>Implements RFC 6350 vCard Media RFC 6350 vCard property.<br />
    /// See RFC 6350, Section http://tools.ietf.org/html/rfc6350#section-6.2.4</summary>
    internal class UriMediaProperty : CalendarModel.ParameterTypePropertyBase<ExtendibleEnum>, IMedia3 {
        private UriMediaProperty(IRawProperty rp) : base(rp) {
        }
        public new static UriMediaProperty Create(IRawProperty rp) {
            return new UriMediaProperty(rp);
        }
        /// <summary>Gets the media (speech file) mime type.</summary>
        string IMediaMultiProperty.Base64Data { get { return GetUriValue(); } set { SetUriValue(value); } }

        string IMediaMultiProperty.MediaType { get { return GetMediaType(); } set { SetMediaType(value); } }

        public string GetMediaType() {
            // Returns null when TYPE has no values.
            return this.GetRawProperty().Parameters["TYPE"].FirstOrDefault();
        }
        /// <summary>Sets the media (speech file) mime type.</summary>
        public void SetMediaType(string value) {
            // Overwrites all TYPE values with the one given.
            this.GetRawProperty().Parameters["TYPE"] = new string[1] {
                value
            };
        }

        /// <summary>
        /// Gets the media URI or <b>Base64-encoded data</b> page, determined by <see cref="P:GalsaZa.Collab.IUriProperty.IsUri" />.
        /// </summary>
        public string GetUriValue() {
            return this.GetRawProperty().RawValue;
        }
        /// <summary>
        /// Sets the media URI or <b>Base64-encoded data</b> page, determined by <see cref="P:GalsaZa.Collab.IUriProperty.IsUri" />.
        /// </summary>
        public void SetUriValue(string value) {
            // Setting a value always switches to inline form with ENCODING=b and no VALUE.
            this.GetRawProperty().RawValue = value;
            this.ApplyEncoding(false);
        }

        /// <summary>Gets a value indicating whether to treat this page as URI. If True, URI page is used, otherwise <b>Base64-encoded data</b> page is user.</summary>
        public virtual bool IsUriValue() {
            // URL and URI both count as link form in any case; a missing VALUE means inline data.
            string value = GetRawProperty().Parameters["VALUE"].FirstOrDefault();
            if (string.IsNullOrEmpty(value))
                return false;
            return value.Equals("URL", StringComparison.InvariantCultureIgnoreCase) ||
                   value.Equals("URI", StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>Sets a value indicating whether to treat this page as URI. If True, URI page is used, otherwise <b>Base64-encoded data</b> page is user.</summary>
        public virtual void ApplyEncoding(bool value) {
            // Link form removes ENCODING and inline form removes VALUE, so only one is ever
            // written here.
            if (value) {
                this.GetRawProperty().Parameters.Remove("ENCODING");
                // Written as URI, whereas the URL media class writes URL for the same case.
                this.GetRawProperty().Parameters["VALUE"] = new[] {
                    "URI"
                };
            } else {
                this.GetRawProperty().Parameters.Remove("VALUE");
                // The short "b" is written here, not BASE64 as in the URL media class.
                this.GetRawProperty().Parameters["ENCODING"] = new[] {
                    "b"
                };
            }
        }
    }
}
