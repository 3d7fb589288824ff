/*
 * A name property whose five parts can be set in a single call, one string each.
 */
namespace GalsaZa.Collab.Card
{
    public interface IName2 : IName, ICardMultiProperty, IProperty, ITextProperty, ICardMultiProperty2, ICardProperty2, ILanguage
    {
        void SetName(string familyName, string givenName, string additionalNames, string honorificPrefix, string honorificSuffix);
    }
}
