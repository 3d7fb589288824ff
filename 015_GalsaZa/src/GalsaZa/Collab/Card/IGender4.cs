/*
 * A gender property adding nothing to IProperty.
 */
namespace GalsaZa.Collab.Card
{
    public interface IGender4 : IProperty
    {
    }
}
