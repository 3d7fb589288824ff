/*
 * Email property that stores its types as LocationType4 values through ExtendedPropertyBase but
 * also serves IEmail4 by converting those types to and from EmailType.
 */
namespace CalendarModel {
using GalsaZa.Collab;
using System.Linq;
using GalsaZa.Collab.Card;
    /// <summary>
    /// Implements Email VCard property.<br/>
	/// See RFC 6350, Section http://tools.ietf.org/html/rfc6350#section-6.4.2
    /// </summary>
    internal class LocationEmailProperty : Actions.ExtendedPropertyBase<LocationType4>, IEmail4 {
        protected LocationEmailProperty(IRawProperty rp) : base(rp, new LocationType4[0]) {
        }
        public static new LocationEmailProperty Create(IRawProperty rp) {
            return new LocationEmailProperty(rp);
        }
        /// <summary>
        /// Each type is rebuilt from its Name and Number, so the email-typed view and the stored
        /// LocationType4 list always hold the same entries.
        /// </summary>
        EmailType[] GalsaZa.Collab.Card.ITypedProperty<GalsaZa.Collab.Card.EmailType>.Types {
			get{
				return (System.Linq.Enumerable.ToArray<EmailType>(System.Linq.Enumerable.Select<LocationType4, EmailType>(GetTypes(), t => new EmailType(t.Name, t.Number))));
			}
			set{
				SetTypes(System.Linq.Enumerable.ToArray<LocationType4>(System.Linq.Enumerable.Select<EmailType, LocationType4>(value, t => new LocationType4(t.Name, t.Number))));
			}
		}
    }
}
