/*
 * Email property wrapper that serves both the IEmail3 and IEmail2 interfaces, declaring only a
 * constructor and a Create factory over ParameterTypePropertyBase.
 */
namespace CalendarModel {
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
    /// <summary>
    /// Implements Email VCard property.<br/>
	/// See RFC 6350, Section http://tools.ietf.org/html/rfc6350#section-6.4.2
    /// </summary>
    internal class EmailAddressProperty : ParameterTypePropertyBase<EmailType>, IEmail3, IEmail2 {
        /// <summary>
        /// Every instance hands EmailType.Internet to the base constructor as a one-element type
        /// array.
        /// </summary>
        protected EmailAddressProperty(IRawProperty rp) : base(rp, new EmailType[]{EmailType.Internet}) {
        }
        public new static EmailAddressProperty Create(IRawProperty rp) {
            return new EmailAddressProperty(rp);
        }
    }
}
