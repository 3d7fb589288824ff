/*
 * Wraps a vCard birth date property, sending both the Date view and the Text view through a
 * DateValueAccessor on the same raw property. CreateWithContainer returns null for a null raw
 * property and otherwise records the container.
 */
using System.Collections.Generic;
using GalsaZa.Collab;
using GalsaZa.Collab.Card;
using Actions;
using CalendarValues;

namespace CalendarModel
{
    internal class BirthDateProperty : ExtendedPropertyBase<ExtendibleEnum>, IBirthDate4
    {
        private DateValueAccessor dateValue;

        protected BirthDateProperty(IRawProperty rawProperty)
            : base(rawProperty)
        {
            dateValue = new DateValueAccessor(rawProperty);
        }

        public static BirthDateProperty CreateWithContainer(IRawProperty rawProperty, IComponent container)
        {
            if (rawProperty == null)
                return null;
            BirthDateProperty birthDate = new BirthDateProperty(rawProperty);
            birthDate.SetContainer(container);
            return birthDate;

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
                // Null removes the property only when it has a container; with none, the null is
                // passed to dateValue.A like any other text. Example: for a wrapper made with
                // container null, setting Text to null keeps the property and hands null to the
                // accessor.
                if (value == null)
                {
                    if (this.GetContainer() != null)
                    {
                        this.Remove();
                        return;
                    }
                    else
                        dateValue.A(value);
                }
                else
                    dateValue.A(value);
            }
        }
    }
}
