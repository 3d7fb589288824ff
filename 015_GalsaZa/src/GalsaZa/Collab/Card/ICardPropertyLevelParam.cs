/*
 * A marker interface that declares no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardPropertyLevelParam
    {
    }
}
