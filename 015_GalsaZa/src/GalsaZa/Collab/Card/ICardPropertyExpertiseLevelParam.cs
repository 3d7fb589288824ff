/*
 * A marker interface with no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface ICardPropertyExpertiseLevelParam
    {
    }
}
