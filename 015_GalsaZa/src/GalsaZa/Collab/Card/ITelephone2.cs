/*
 * Joins ITelephone with text multi-property, giving Text and Language.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITelephone2 : ITelephone, ITextMultiProperty
    {
    }
}
