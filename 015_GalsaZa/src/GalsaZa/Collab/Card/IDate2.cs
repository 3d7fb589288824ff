/*
 * An IDate that adds no members of its own.
 */
namespace GalsaZa.Collab.Card
{
    public interface IDate2 : IDate
    {
    }
}
