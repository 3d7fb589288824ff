/*
 * Extends ICategories3 without adding any members.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICategories4 : ICategories3, ICardMultiProperty
    {
    }
}
