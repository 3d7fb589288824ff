/*
 * A card geo property with no members of its own.
 */
namespace GalsaZa.Collab.Card
{
    public interface IGeo : IProperty
    {
    }
}
