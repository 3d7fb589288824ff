using System;

namespace GalsaZa.Collab.TimeZoneDb
{
    /// <summary>
    /// A yearly transition: the first WeekDay on or after DayOfMonth of Month, up to Until.
    /// </summary>
    internal class RecurrenceRuleSimple
    {
        public DateTime? Until { get; set; }

        public int Month { get; set; }

        public int DayOfMonth { get; set; }

        public DayOfWeek WeekDay { get; set; }
    }
}
