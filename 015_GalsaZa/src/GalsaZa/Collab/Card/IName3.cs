/*
 * Extends IName2 with a SetName overload that takes an array for each name part.
 */
namespace GalsaZa.Collab.Card
{
    public interface IName3 : IName2, IName, ICardMultiProperty, IProperty, ITextProperty, ICardMultiProperty3, ICardProperty3, ILanguage
    {
        void SetName(string[] familyNames, string[] givenNames, string[] additionalNames, string[] honorificPrefixes, string[] honorificSuffixes);
    }
}
