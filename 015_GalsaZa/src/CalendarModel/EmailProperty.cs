namespace CalendarModel {
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
    /// <summary>
    /// Implements Email VCard property.<br/>
	/// See RFC 6350, Section http://tools.ietf.org/html/rfc6350#section-6.4.2
    /// </summary>
    internal class EmailProperty : TypedPropertyBase<EmailType>, IEmail2 {
        /// <summary>
        /// Internet is passed as the type list for new instances.
        /// </summary>
        protected EmailProperty(IRawProperty rp) : base(rp, new EmailType[]{EmailType.Internet}) {
        }
        /// <summary>
        /// Always builds a new wrapper; no null check on the raw property.
        /// </summary>
        public new static EmailProperty Create(IRawProperty rp) {
            return new EmailProperty(rp);
        }
    }
}
