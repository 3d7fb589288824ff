/*
 * A death date property adding nothing to IProperty.
 */
namespace GalsaZa.Collab.Card
{
    public interface IDeathDate4 : IProperty
    {
    }
}
