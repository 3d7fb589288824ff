namespace Attendees {
using System;
using System.Linq;
using System.Collections.Generic;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
    /// <summary>Implements RFC 6350 vCard Media RFC 6350 vCard property.<br />
    /// See RFC 6350, Section http://tools.ietf.org/html/rfc6350#section-6.2.4</summary>
    internal class UrlMediaProperty : CalendarModel.TypedPropertyBase<ExtendibleEnum>, IMedia2 {
        protected UrlMediaProperty(IRawProperty rp) : base(rp) {
        }
        public new static UrlMediaProperty Create(IRawProperty rp) {
            return new UrlMediaProperty(rp);
        }
        /// <summary>Gets the media (speech file) mime type.</summary>
        string IMediaMultiProperty.Base64Data { get { return GetUriValue(); } set { SetUriValue(value); } }

        string IMediaMultiProperty.MediaType { get { return GetMediaType(); } set { SetMediaType(value); } }

        public string GetMediaType() {
            // Returns null when TYPE has no values.
            return GetRawProperty().Parameters["TYPE"].FirstOrDefault();
        }
        /// <summary>Sets the media (speech file) mime type.</summary>
        public void SetMediaType(string value) {
            // Replaces every TYPE value with the single given one.
            GetRawProperty().Parameters["TYPE"] = new string[1] {value};
        }
        /// <summary>
        /// Gets the media URI or <b>Base64-encoded data</b> page, determined by <see cref="P:GalsaZa.Collab.IUriProperty.IsUri" />.
        /// </summary>
        public string GetUriValue() {
            return GetRawProperty().RawValue;
        }
        /// <summary>
        /// Sets the media URI or <b>Base64-encoded data</b> page, determined by <see cref="P:GalsaZa.Collab.IUriProperty.IsUri" />.
        /// </summary>
        public void SetUriValue(string value) {
            // Setting a value always switches the property to the inline BASE64 form, dropping
            // VALUE.
            GetRawProperty().RawValue = value;
            ApplyEncoding(false);
        }
        /// <summary>Gets a value indicating whether to treat this page as URI. If True, URI page is used, otherwise <b>Base64-encoded data</b> page is user.</summary>
        public virtual bool IsUriValue() {
            // Both URL and URI in VALUE are read as link form, ignoring case; no VALUE means
            // inline data.
            string value1 = GetRawProperty().Parameters["VALUE"].FirstOrDefault();
            if (string.IsNullOrEmpty(value1))
                return false;
            if (!value1.Equals("URL", StringComparison.InvariantCultureIgnoreCase))
                return value1.Equals("URI", StringComparison.InvariantCultureIgnoreCase);
            return true;
        }
        /// <summary>Sets a value indicating whether to treat this page as URI. If True, URI page is used, otherwise <b>Base64-encoded data</b> page is user.</summary>
        public virtual void ApplyEncoding(bool value) {
            // The two forms exclude each other: link form drops ENCODING, inline form drops VALUE.
            if (value) {
                GetRawProperty().Parameters.Remove("ENCODING");
                // This class writes URL, while the URI media class writes URI; both read either.
                GetRawProperty().Parameters["VALUE"] = new string[1] {"URL"};
            } else {
                GetRawProperty().Parameters.Remove("VALUE");
                // BASE64 is this class's encoding name; the URI media class writes "b" instead.
                GetRawProperty().Parameters["ENCODING"] = new string[1] {"BASE64"};
            }
        }
    }
}
