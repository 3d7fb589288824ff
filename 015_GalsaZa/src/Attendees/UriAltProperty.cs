/*
 * Wraps a raw card property as an alternate URI on the parameter-type base, with the URI read and
 * written as the raw value without any checking.
 */
namespace Attendees
{
    using CalendarModel;
    using GalsaZa.Collab;
    using GalsaZa.Collab.Card;

    internal class UriAltProperty : ParameterTypePropertyBase<ExtendibleEnum>,
        ICardUriProperty3, ICardMultiProperty2, ICardMultiProperty, IProperty, ICardProperty2, ILanguage,
        ICardUriProperty, IUriProperty, ITextProperty, ITypedProperty<ExtendibleEnum>, ICardUriProperty2
    {
        protected UriAltProperty(IRawProperty rawProperty)
            : base(rawProperty)
        {
        }

        public static UriAltProperty Create(IRawProperty rawProperty)
        {
            return new UriAltProperty(rawProperty);
        }

        public string GetAltUri()
        {
            var rawVal = this.GetRawProperty().RawValue;
            return rawVal;
        }

        public void SetAltUri(string newVal)
        {
            // Any string, null included, is stored as the raw value as it stands.
            this.GetRawProperty().RawValue = newVal;
        }
    }
}
