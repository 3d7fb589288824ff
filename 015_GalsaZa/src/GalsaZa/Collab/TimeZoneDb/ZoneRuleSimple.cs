using System;

namespace GalsaZa.Collab.TimeZoneDb
{
    /// <summary>
    /// One observance of a time zone: where it starts, the offsets it moves between and when it
    /// recurs.
    /// </summary>
    internal class ZoneRuleSimple
    {
        public DateTime Start { get; set; }

        public TimeSpan OffsetFrom { get; set; }

        public TimeSpan OffsetTo { get; set; }

        public DateTime[] RecurrenceDates { get; set; } = new DateTime[0];

        public RecurrenceRuleSimple RecurrenceRule { get; set; }
    }
}
