/*
 * Empty interface with no base types and no members.
 */
namespace GalsaZa.Collab.Card
{
    public interface ISortAs4
    {
    }
}
