/*
 * Extends ICardProperty3 and declares no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardProperty4 : ICardProperty3
    {
    }
}
