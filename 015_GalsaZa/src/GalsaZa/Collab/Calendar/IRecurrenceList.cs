/*
 * A date list property that adds nothing to ICalDateList.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface IRecurrenceList : ICalDateList
    {
    }
}
