/*
 * A marker interface with no members to implement.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IFormatTypeParam
    {
    }
}
