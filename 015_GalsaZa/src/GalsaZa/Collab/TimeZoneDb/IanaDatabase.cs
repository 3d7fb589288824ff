using System;
using System.Collections.Generic;
using System.Linq;
using GalsaZa.Collab.Calendar;

namespace GalsaZa.Collab.TimeZoneDb
{
    /// <summary>
    /// IANA time zone data. The zones and their rules are read from the runtime's TimeZoneInfo,
    /// which knows the IANA ids.
    /// </summary>
    internal static class IanaDatabase
    {
        /// <summary>
        /// Every zone the runtime knows by an IANA ("Area/Location") id.
        /// </summary>
        public static IEnumerable<TimeZoneSimple> TimeZones
        {
            get
            {
                return TimeZoneInfo.GetSystemTimeZones().Where(z => z.Id.Contains('/')).Select(ToSimple);
            }
        }

        /// <summary>
        /// Gets the zone's rules, or null when the id is unknown.
        /// </summary>
        public static TimeZoneSimple GetTimeZoneSimple(string timeZoneId)
        {
            TimeZoneInfo info;
            try
            {
                info = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            }
            catch (TimeZoneNotFoundException)
            {
                return null;
            }
            return ToSimple(info);
        }

        /// <summary>
        /// Gets a VTIMEZONE component for the id. This database keeps no component data of its
        /// own, so it gives null and the calendar builds the component from the runtime's
        /// TimeZoneInfo.
        /// </summary>
        public static ITimeZone GetTimeZone(string timeZoneId)
        {
            return null;
        }

        private static TimeZoneSimple ToSimple(TimeZoneInfo info)
        {
            TimeZoneSimple zone = new TimeZoneSimple { TimeZoneId = info.Id };
            foreach (TimeZoneInfo.AdjustmentRule rule in info.GetAdjustmentRules())
            {
                TimeSpan daylight = info.BaseUtcOffset + rule.DaylightDelta;
                zone.DaylightRules.Add(ToRule(rule.DateStart, rule.DateEnd, rule.DaylightTransitionStart, info.BaseUtcOffset, daylight));
                zone.StandardRules.Add(ToRule(rule.DateStart, rule.DateEnd, rule.DaylightTransitionEnd, daylight, info.BaseUtcOffset));
            }
            if (zone.StandardRules.Count == 0)
                zone.StandardRules.Add(new ZoneRuleSimple { Start = DateTime.MinValue, OffsetFrom = info.BaseUtcOffset, OffsetTo = info.BaseUtcOffset });
            return zone;
        }

        private static ZoneRuleSimple ToRule(DateTime start, DateTime end, TimeZoneInfo.TransitionTime transition, TimeSpan from, TimeSpan to)
        {
            RecurrenceRuleSimple recurrence = new RecurrenceRuleSimple
            {
                Until = end.Year == DateTime.MaxValue.Year ? (DateTime?)null : end,
                Month = transition.Month,
                DayOfMonth = transition.IsFixedDateRule ? transition.Day : Math.Min((transition.Week - 1) * 7 + 1, 22),
                WeekDay = transition.IsFixedDateRule ? new DateTime(transition.Month < start.Month ? end.Year : start.Year, transition.Month, transition.Day).DayOfWeek : transition.DayOfWeek
            };
            return new ZoneRuleSimple { Start = start.Date + transition.TimeOfDay.TimeOfDay, OffsetFrom = from, OffsetTo = to, RecurrenceRule = recurrence };
        }
    }
}
