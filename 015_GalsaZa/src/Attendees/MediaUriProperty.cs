/*
 * Wraps a raw card property as a URI with a media type: the URI lives in the raw value and the
 * media type in the MEDIATYPE parameter, while location types are handled by the base class. The
 * explicit ExtendibleEnum Types view lets callers read and write types through the generic
 * interface.
 */
namespace Attendees
{
    using System.Linq;
    using Actions;
    using GalsaZa.Collab;
    using GalsaZa.Collab.Card;

    internal class MediaUriProperty : ExtendedPropertyBase<LocationType4>,
        ICardUriProperty4, ICardMultiProperty4, ICardMultiProperty, IProperty, ICardUriProperty, IUriProperty,
        ITextProperty, IMediaType, ITypedProperty<LocationType4>, ICardUriProperty3, ICardMultiProperty2,
        ICardProperty2, ILanguage, ITypedProperty<ExtendibleEnum>, ICardUriProperty2
    {
        protected MediaUriProperty(IRawProperty rawProperty)
            : base(rawProperty)
        {
        }

        public static MediaUriProperty Create(IRawProperty rawProperty)
        {
            return new MediaUriProperty(rawProperty);
        }

        public string GetMediaType()
        {
            // Only the first MEDIATYPE value counts; an empty list gives null.
            var rawVal = this.GetRawProperty().Parameters["MEDIATYPE"];
            return rawVal.FirstOrDefault();
        }

        public void SetMediaType(string newVal)
        {
            // Replaces every existing MEDIATYPE value with a single one.
            this.GetRawProperty().Parameters["MEDIATYPE"] = new string[] { newVal };
        }

        public string GetUri()
        {
            var rawVal = this.GetRawProperty().RawValue;
            return rawVal;
        }

        public void SetUri(string newVal)
        {
            this.GetRawProperty().RawValue = newVal;
        }

        ExtendibleEnum[] ITypedProperty<ExtendibleEnum>.Types
        {
            get
            {
                return base.GetTypes();
            }
            set
            {
                // Each incoming value is rebuilt as a LocationType4 with the same name and number,
                // e.g. ("HOME", 1) stays ("HOME", 1), because the base setter accepts only
                // LocationType4.
                base.SetTypes(value.Select(k => new LocationType4(k.Name, k.Number)).ToArray());
            }
        }
    }
}
