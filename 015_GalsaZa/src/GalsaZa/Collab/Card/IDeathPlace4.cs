/*
 * A death place property with no members of its own.
 */
namespace GalsaZa.Collab.Card
{
    public interface IDeathPlace4 : IProperty
    {
    }
}
