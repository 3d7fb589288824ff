/*
 * Joins IDate4 and ITextProperty; it declares nothing of its own.
 */
namespace GalsaZa.Collab.Card
{
    public interface IBirthDate4 : IDate4, ITextProperty
    {
    }
}
