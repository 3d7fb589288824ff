/*
 * A calendar contract with no members and no base interface.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface ICalendar
    {
    }
}
