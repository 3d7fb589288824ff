/*
 * Extends ICard2 and adds no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICard3 : ICard2
    {
    }
}
