/*
 * A marker interface with no members.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface ITimeZoneIdParam
    {
    }
}
