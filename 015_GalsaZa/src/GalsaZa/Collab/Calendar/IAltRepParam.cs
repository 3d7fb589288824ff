/*
 * A marker interface with no members and no base interface.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IAltRepParam
    {
    }
}
