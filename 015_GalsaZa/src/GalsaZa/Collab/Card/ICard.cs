/*
 * Generic card contract with a type parameter for each property kind. Each parameter is
 * constrained to a class implementing the matching interface, so an implementation fixes a
 * concrete type for every property it exposes.
 */
using System;

namespace GalsaZa.Collab.Card
{
    public interface ICard<TDate, TName, TFormattedName, TAddress, TAddressLabel, TTelephone, TEmail, TNote, TMedia, TLogo, TSound, TTimeZone, TGeo, TTitle, TRole, TNickname, TCategories, TOrganization, TUriProperty, TKey, TSource, TCardMultiProperty, TTextProperty> : ICollabObject, IComponent where TDate : class, IDate where TName : class, IName where TFormattedName : class, IFormattedName where TAddress : class, IAddress where TAddressLabel : class, IAddressLabel where TTelephone : class, ITelephone where TEmail : class, IEmail where TNote : class, INote where TMedia : class, IMediaMultiProperty where TLogo : class, IMediaMultiProperty where TSound : class, IMediaMultiProperty where TTimeZone : class, ITimeZone where TGeo : class, IGeo where TTitle : class, ITitle where TRole : class, IRole where TNickname : class, INickname where TCategories : class, ICategories where TOrganization : class, IOrganization where TUriProperty : class, ICardUriProperty where TKey : class, IMediaMultiProperty where TSource : class, ICardUriProperty where TCardMultiProperty : class, ICardMultiProperty where TTextProperty : class, ITextProperty
    {
        TName CreateNameProp();

        /// <summary>
        /// Builds a name property from its five parts in one call.
        /// </summary>
        TName CreateNameProp(string familyName, string givenName, string additionalNames, string honorificPrefix, string honorificSuffix);

        /// <summary>
        /// dateComponents defaults to DateAndTime, which sets all seven component flags.
        /// </summary>
        TDate CreateDateProp(DateTime date, DateComponents dateComponents = DateComponents.DateAndTime);

        /// <summary>
        /// Returns a new instance of the TCardMultiProperty type.
        /// </summary>
        TCardMultiProperty CreateProperty();
    }
}
