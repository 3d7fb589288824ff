namespace Attendees {
using System.Linq;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
    /// <summary>
    /// Implements Member VCard property.<br/>
	/// See RFC 6350, Section http://tools.ietf.org/html/rfc6350#section-6.6.5
    /// </summary>
    internal class MemberProperty : Actions.ExtendedPropertyBase<LocationType4>, IMember4 {
        protected MemberProperty(IRawProperty rp) : base(rp) {
        }
        public new static MemberProperty Create(IRawProperty rp) {
            return new MemberProperty(rp);
        }
        /// <summary>
        /// Gets the MIME type of the media defined by the <see cref="P:GalsaZa.Collab.Card.ICardMember.Uri">Uri</see> property.<br />
        /// Optional parameter.
        /// </summary>
        public string GetMediaType() {
            // Returns null when MEDIATYPE has no values.
            return GetRawProperty().Parameters["MEDIATYPE"].FirstOrDefault();
        }
        /// <summary>
        /// Sets the MIME type of the media defined by the <see cref="P:GalsaZa.Collab.Card.ICardMember.Uri">Uri</see> property.<br />
        /// Optional parameter.
        /// </summary>
        public void SetMediaType(string value) {
            // Replaces every MEDIATYPE value with the single given one; a null value is stored as
            // a one-item array.
            GetRawProperty().Parameters["MEDIATYPE"] = new[] {
                value
            };
        }
        /// <summary>
        /// Gets the group member URI.
        /// </summary>
        public string GetUri() {
            // The member URI is the raw value with no parsing or unescaping.
            return GetRawProperty().RawValue;
        }
        /// <summary>
        /// Sets the group member URI.
        /// </summary>
        public void SetUri(string value) {
            // Stored as given, with no check that it is a URI.
            GetRawProperty().RawValue = value;
        }
    }
}
