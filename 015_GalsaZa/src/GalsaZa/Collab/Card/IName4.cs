/*
 * A name property that also implements ISortAs4, whose SetName takes the five parts either as
 * single strings or as an array per part.
 */
namespace GalsaZa.Collab.Card
{
    public interface IName4 : IName, ICardMultiProperty, IProperty, ITextProperty, ICardMultiProperty4, ILanguage, ISortAs4
    {
        void SetName(string[] familyNames, string[] givenNames, string[] additionalNames, string[] honorificPrefixes, string[] honorificSuffixes);

        void SetName(string familyName, string givenName, string additionalName, string honorificPrefix, string honorificSuffix);
    }
}
