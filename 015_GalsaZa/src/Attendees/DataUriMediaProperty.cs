namespace Attendees {
using System;
using System.Linq;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
    /// <summary>
    /// Implements RFC 6350 vCard Media RFC 6350 vCard property.<br />
    /// See RFC 6350, Section http://tools.ietf.org/html/rfc6350#section-6.2.4
    /// </summary>
    internal class DataUriMediaProperty : Actions.ExtendedPropertyBase<LocationType4>, IMedia4, ILogo4, ISound4 {
        private DataUriMediaProperty(IRawProperty rp) : base(rp) {
        }
        public new static DataUriMediaProperty Create(IRawProperty rp) {
            return new DataUriMediaProperty(rp);
        }
        /// <summary>
        /// Gets media (sound file) mime type.
        /// </summary>
        string IMediaMultiProperty.Base64Data { get { return GetBase64Data(); } set { SetBase64Data(value); } }

        string IMediaMultiProperty.MediaType { get { return GetMediaType2(); } set { SetMediaType2(value); } }

        public string GetMediaType2() {
            // Mime type and data live inside the value as "data:image/png;base64,AAAA", not in
            // parameters.
            if (this.IsExternalUri())
                return null;

            // The mime type ends at the first semicolon; "data:image/png;base64," gives
            // "image/png", and "data:," gives null.
            int iPos = GetRawProperty().RawValue.IndexOf(';');
            if (iPos == -1)
                return null;
            string sData = GetRawProperty().RawValue;
            int dataPrefixLength = "data:".Length;
            string mimeType = sData.Substring("data:".Length, iPos - dataPrefixLength);
            return mimeType;
        }
        /// <summary>
        /// Sets media (sound file) mime type.
        /// </summary>
        public void SetMediaType2(string value) {
            // The data must be read before the value is rebuilt, or it would be lost.
            string data = this.GetBase64Data();
            // A null mime type writes "data:;base64," with no type.
            string mimeType1 = (object)value == null ? "" : value;
            this.GetRawProperty().RawValue = string.Concat("data:", mimeType1, ";base64,");
            if (!string.IsNullOrEmpty(data))
                this.GetRawProperty().RawValue +=  data;
        }
        /// <summary>
        /// Gets the media URI or <b>Base64-encoded data</b> page, determined by <see cref="P:GalsaZa.Collab.IUriProperty.IsUri" />.
        /// </summary>
        public string GetBase64Data() {
            // Link values have no data part; null is returned for them.
            if (this.IsExternalUri())
                return null;
            int iPos = GetRawProperty().RawValue.IndexOf(',');
            // Data starts after the first comma; a missing or trailing comma gives null, not an
            // empty string.
            if (iPos == -1 || iPos + 1 == GetRawProperty().RawValue.Length)
                return null;
            return GetRawProperty().RawValue.Substring(iPos + 1);
        }
        /// <summary>
        /// Sets the media URI or <b>Base64-encoded data</b> page, determined by <see cref="P:GalsaZa.Collab.IUriProperty.IsUri" />.
        /// </summary>
        public void SetBase64Data(string value) {
            // Rebuilds the whole value, so a link value is replaced by a data URI with an empty
            // type.
            string mimeType = (object)this.GetMediaType2() == null ? "" : this.GetMediaType2();
            string mimeType1 = (object)value == null ? "" : value;
            this.GetRawProperty().RawValue = string.Concat("data:", mimeType, ";base64,", mimeType1);
        }
        /// <summary>
        /// Gets a value indicating whether to treat this photo as an URI. If True, URI photo is used, otherwise <b>Base64-encoded data</b> photo is set.
        /// </summary>
        public virtual bool IsExternalUri() {
            // Any value shorter than "data:" or not starting with it, ignoring case, counts as a
            // link.
            int iPos = "data:".Length;
            if (GetRawProperty().RawValue.Length < iPos)
                return true;
            if (GetRawProperty().RawValue.Substring(0, iPos).Equals("data:", StringComparison.InvariantCultureIgnoreCase))
                return false;
            return true;
        }
        /// <summary>
        /// Sets a value indicating whether to treat this photo as an URI. If True, URI photo is used, otherwise <b>Base64-encoded data</b> photo is set.
        /// </summary>
        public virtual void ApplyEncoding(bool value) {
        }
    }
}
