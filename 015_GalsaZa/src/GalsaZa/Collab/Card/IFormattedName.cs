/*
 * A formatted name property with no members beyond IProperty.
 */
namespace GalsaZa.Collab.Card
{
    public interface IFormattedName : IProperty
    {
    }
}
