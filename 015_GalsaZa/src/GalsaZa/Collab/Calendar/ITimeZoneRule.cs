/*
 * One time zone rule component: Start, TimeZoneOffsetFrom, TimeZoneOffsetTo, TimeZoneNames and a
 * RecurrenceRule.
 */
namespace GalsaZa.Collab.Calendar
{
    public interface ITimeZoneRule : IComponent
    {
        IDate Start { get; set; }

        ITimeOffset TimeZoneOffsetFrom { get; set; }

        ITimeOffset TimeZoneOffsetTo { get; set; }

        ITextPropertyList<ICalText> TimeZoneNames { get; }

        IRecurrenceRule RecurrenceRule { get; set; }
    }
}
