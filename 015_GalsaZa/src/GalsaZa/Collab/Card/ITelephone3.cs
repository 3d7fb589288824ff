/*
 * Extends ITelephone2; the other two bases are already inherited through it.
 */
namespace GalsaZa.Collab.Card
{
    public interface ITelephone3 : ITelephone2, ITelephone, ITextMultiProperty
    {
    }
}
