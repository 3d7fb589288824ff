/*
 * A card categories property with no members beyond IProperty.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICategories : IProperty
    {
    }
}
