/*
 * Wraps a raw property as plain text for several card properties that share one shape, reading and
 * writing the raw value directly. It starts with an empty type array, and setting null removes the
 * property rather than storing it.
 */
namespace CalendarModel
{
    using Actions;
    using GalsaZa.Collab;
    using GalsaZa.Collab.Card;

    internal class RawTextProperty : ExtendedPropertyBase<ExtendibleEnum>,
        IXml4, ITextMultiProperty, ITextProperty, IProperty, ICardMultiProperty, ICardMultiProperty4,
        IBirthPlace4, IDeathPlace4, IInstantMessenger4, IClientPidMap4, IExpertise4, IHobby4, IInterest4, IOrgDirectory4
    {
        protected RawTextProperty(IRawProperty rawProperty)
            : base(rawProperty, new ExtendibleEnum[] { })
        {
        }

        public static RawTextProperty Create(IRawProperty rawProperty)
        {
            return new RawTextProperty(rawProperty);
        }

        public static RawTextProperty CreateWithContainer(IRawProperty rawProperty, IComponent container)
        {
            // Null input gives null, so callers can wrap an optional raw property without a check.
            if (rawProperty == null)
                return null;
            RawTextProperty property = new RawTextProperty(rawProperty);
            property.SetContainer(container);
            return property;
        }

        public string GetTextValue()
        {
            // Reads RawValue, not TextValue, so the text comes back as stored.
            var val = this.GetRawProperty().RawValue;
            return val;
        }

        public void SetTextValue(string newVal)
        {
            if (newVal == null)
            {
                this.Remove();
            }
            else
            {
                this.GetRawProperty().RawValue = newVal;
            }
        }
    }
}
