/*
 * Extends ITelephone3 with no members; ITextMultiProperty is already inherited.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITelephone4 : ITelephone3, ITextMultiProperty
    {
    }
}
