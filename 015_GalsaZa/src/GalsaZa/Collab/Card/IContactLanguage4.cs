/*
 * A text multi-property that adds no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface IContactLanguage4 : ITextMultiProperty
    {
    }
}
