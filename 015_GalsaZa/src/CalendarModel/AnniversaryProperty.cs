/*
 * Wraps a vCard anniversary property whose date is reached through a DateValueAccessor built on
 * the same raw property. Both the Date view and the Text view go through that accessor, and
 * setting Text to null removes the property.
 */
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
using Actions;
using CalendarValues;

namespace CalendarModel
{
    internal class AnniversaryProperty : ExtendedPropertyBase<ExtendibleEnum>, IAnniversary4
    {
        private DateValueAccessor dateValue;

        protected AnniversaryProperty(IRawProperty rawProperty)
            : base(rawProperty)
        {
            dateValue = new DateValueAccessor(rawProperty);
        }

        /// <summary>
        /// Returns null for a null raw property instead of throwing; otherwise the new wrapper is
        /// tied to the given container before it is returned.
        /// </summary>
        public static AnniversaryProperty CreateWithContainer(IRawProperty rawProperty, IComponent container)
        {
            if (rawProperty == null)
                return null;
            AnniversaryProperty anniversary = new AnniversaryProperty(rawProperty);
            anniversary.SetContainer(container);

            return anniversary;
        }

        Date IDate4.Value
        {
            get
            {
                return this.dateValue.A();

            }
            set
            {
                this.dateValue.A(value);

            }
        }

        string ITextProperty.Text
        {
            get
            {
                return dateValue.a();

            }
            set
            {
                if (value == null)
                {
                    this.Remove();
                    return;
                }

                dateValue.A(value);

            }
        }
    }
}
