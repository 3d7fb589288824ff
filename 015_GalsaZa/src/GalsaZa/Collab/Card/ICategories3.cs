/*
 * Joins ICategories and ICardMultiProperty and adds nothing.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICategories3 : ICardMultiProperty, ICategories
    {
    }
}
