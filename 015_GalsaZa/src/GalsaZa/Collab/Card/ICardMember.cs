/*
 * A card member marker interface with no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardMember
    {
    }
}
