using GalsaZa.Collab;
using GalsaZa.Collab.Card;

namespace CalendarModel
{
    /// <summary>
    /// Represents a multi-property typed with location types.
    /// </summary>
    /// <seealso cref="GalsaZa.Collab.Card.IFormattedName4" />
    /// <seealso cref="GalsaZa.Collab.Card.ITextMultiProperty" />
    /// <seealso cref="GalsaZa.Collab.Card.ITypedProperty{T}" />
    /// <seealso cref="GalsaZa.Collab.Card.ICardMultiProperty4" />
    /// <seealso cref="GalsaZa.Collab.ILanguage" />
    /// <seealso cref="GalsaZa.Collab.Card.IFormattedName3" />
    /// <seealso cref="GalsaZa.Collab.Card.ICardMultiProperty3" />
    /// <seealso cref="GalsaZa.Collab.IMediaType" />
    /// <seealso cref="GalsaZa.Collab.Card.ICardProperty3" />
    /// <seealso cref="GalsaZa.Collab.Card.IFormattedName2" />
    /// <seealso cref="GalsaZa.Collab.Card.ICardMultiProperty2" />
    /// <seealso cref="GalsaZa.Collab.Card.ICardProperty2" />
    /// <seealso cref="GalsaZa.Collab.Card.INote4" />
    /// <seealso cref="GalsaZa.Collab.Card.INote" />
    /// <seealso cref="GalsaZa.Collab.Card.INote3" />
    /// <seealso cref="GalsaZa.Collab.Card.INote2" />
    /// <seealso cref="GalsaZa.Collab.Card.ITimeZone4" />
    /// <seealso cref="GalsaZa.Collab.Card.ITimeZone" />
    /// <seealso cref="GalsaZa.Collab.Card.ITimeZone3" />
    /// <seealso cref="GalsaZa.Collab.Card.ITimeZone2" />
    /// <seealso cref="GalsaZa.Collab.Card.IGeo4" />
    /// <seealso cref="GalsaZa.Collab.Card.IGeo" />
    /// <seealso cref="GalsaZa.Collab.Card.IGeo3" />
    /// <seealso cref="GalsaZa.Collab.Card.IGeo2" />
    /// <seealso cref="GalsaZa.Collab.Card.ITitle4" />
    /// <seealso cref="GalsaZa.Collab.Card.ITitle" />
    /// <seealso cref="GalsaZa.Collab.Card.ITitle3" />
    /// <seealso cref="GalsaZa.Collab.Card.ITitle2" />
    /// <seealso cref="GalsaZa.Collab.Card.IRole4" />
    /// <seealso cref="GalsaZa.Collab.Card.IRole" />
    /// <seealso cref="GalsaZa.Collab.Card.IRole3" />
    /// <seealso cref="GalsaZa.Collab.Card.IRole2" />
    /// <seealso cref="GalsaZa.Collab.Card.IContactLanguage4" />
    internal class LocationCardProperty : Actions.ExtendedPropertyBase<LocationType4>, IFormattedName4, IFormattedName, ITextMultiProperty, ITextProperty, IProperty, ICardMultiProperty, ITypedProperty<LocationType4>, ICardMultiProperty4, ILanguage, IFormattedName3, ICardMultiProperty3, ICardProperty3, IFormattedName2, ICardMultiProperty2, ICardProperty2, INote4, INote, INote3, INote2, ITimeZone4, ITimeZone, IMediaType, ITimeZone3, ITimeZone2, IGeo4, IGeo, IGeo3, IGeo2, ITitle4, ITitle, ITitle3, ITitle2, IRole4, IRole, IRole3, IRole2, IContactLanguage4
    {
        /// <summary>
        /// An empty default array means a property with no TYPE reads as an empty array rather than
        /// null.
        /// </summary>
        protected LocationCardProperty(IRawProperty prop) : base(prop, new LocationType4[0])
        {
        }

        /// <summary>
        /// There is no null check here, so a null raw property throws ArgumentNullException from
        /// the base constructor instead of returning null like the other Create methods.
        /// </summary>
        public static new LocationCardProperty Create(IRawProperty prop)
        {
            return new LocationCardProperty(prop);
        }
    }
}
