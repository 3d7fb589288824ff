/*
 * The root of an empty interface chain; it declares no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardProperty2
    {
    }
}
