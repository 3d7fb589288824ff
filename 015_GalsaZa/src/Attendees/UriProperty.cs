/*
 * Wraps a raw card property as a URI on the typed base; GetUri and SetUri pass the raw value
 * through unchanged, so no URI syntax is checked here.
 */
namespace Attendees
{
    using CalendarModel;
    using GalsaZa.Collab;
    using GalsaZa.Collab.Card;

    internal class UriProperty : TypedPropertyBase<ExtendibleEnum>,
        ICardUriProperty2, ICardMultiProperty2, ICardMultiProperty, IProperty, ICardProperty2, ILanguage,
        ICardUriProperty, IUriProperty, ITextProperty, ITypedProperty<ExtendibleEnum>
    {
        protected UriProperty(IRawProperty rawProperty)
            : base(rawProperty)
        {
        }

        public static UriProperty Create(IRawProperty rawProperty)
        {
            return new UriProperty(rawProperty);
        }

        public string GetUri()
        {
            var rawVal = this.GetRawProperty().RawValue;
            return rawVal;
        }

        public void SetUri(string newVal)
        {
            // Null is passed straight to the raw property.
            this.GetRawProperty().RawValue = newVal;
        }
    }
}
