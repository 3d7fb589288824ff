/*
 * An ICalDate with an added IsThisAndFuture flag.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IRecurrenceId : ICalDate
    {
        bool IsThisAndFuture { get; set; }
    }
}
