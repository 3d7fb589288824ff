/*
 * A birth place property adding nothing to IProperty.
 */
namespace GalsaZa.Collab.Card
{
    public interface IBirthPlace4 : IProperty
    {
    }
}
