using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using System.Xml;
using GalsaZa.Collab;
using GalsaZa.Collab.TimeZoneDb;

namespace GalsaZa.Collab.Calendar
{
    /// <summary>
    /// A database that keeps IANA and Microsoft time zone id mapping.
    /// </summary>
    public static class TimeZoneDatabase
    {
        /// <summary>
        /// Keyed by Windows zone id, holding every IANA id mapped to it; filled together with
        /// systemToIana by Load on first access.
        /// </summary>
        private static Dictionary<string, IEnumerable<string>> ianaToSystem;

        private static Dictionary<string, IEnumerable<string>> IanaToSystemMapping
        {
            get
            {
                if (ianaToSystem == null)
                    Load();

                return ianaToSystem;
            }
        }      
  
        /// <summary>
        /// Keyed by IANA id, holding its single Windows zone id; Dictionary.Add in Load throws if
        /// the table lists one IANA id twice.
        /// </summary>
        private static Dictionary<string, string> systemToIana;

        private static Dictionary<string, string> SystemToIanaMapping
        {
            get
            {
                if (systemToIana == null)
                    Load();

                return systemToIana;
            }
        }

        /// <summary>
        /// Reads the embedded mapping table and builds both dictionaries. Each element of the table
        /// must carry both "ianaZone" and "windowsZone" attributes, or reading Value throws.
        /// </summary>
        private static void Load()
        {
            var assembly = Assembly.GetExecutingAssembly();

            XDocument doc;

            using (Stream stream = assembly.GetManifestResourceStream(typeof(TimeZoneDatabase), "TimeZoneDb.TimeZonesMapping.xml"))
            {
                doc = XDocument.Load(XmlReader.Create(stream));
            };

            // Descendants returns every nested element, not only the direct children of the root.
            IEnumerable<XElement> childs = doc.Root.Descendants();
            
            systemToIana = new Dictionary<string, string>();
            foreach (var child in childs)
            {
                systemToIana.Add(child.Attribute("ianaZone").Value, child.Attribute("windowsZone").Value);
            }

            // A group of IANA time zone Ids to one Microsoft timezone Id
            ianaToSystem = new Dictionary<string, IEnumerable<string>>();
            // One entry per distinct Windows id, in order of first appearance.
            var microsoftTimezoneIds = childs.GroupBy(c => c.Attribute("windowsZone").Value).Select(e => e.First().Attribute("windowsZone").Value);

            foreach (var timezoneId in microsoftTimezoneIds)
            {
                // The Where query is lazy, so each value in ianaToSystem re-scans the loaded
                // elements every time it is enumerated.
                var ianaGroup = childs.Where(c => c.Attribute("windowsZone").Value == timezoneId).Select(c => c.Attribute("ianaZone").Value);
                ianaToSystem.Add(timezoneId, ianaGroup);
            }
        }

        /// <summary>
        /// Gets Microsoft timezone id by IANA id.
        /// </summary>
        /// <param name="timeZoneId">IanaId</param>
        /// <returns></returns>
        /// <exception cref="TimeZoneNotFoundException">Windows timezone not found</exception>
        public static string IanaToSystem(string timeZoneId)
        {
            string systemTimeZoneId;

            // Despite the property name, this dictionary is keyed by IANA id, so the lookup goes
            // from IANA to Windows.
            if (!SystemToIanaMapping.TryGetValue(timeZoneId, out systemTimeZoneId))
                throw new TimeZoneNotFoundException();

            return systemTimeZoneId;
        }

        /// <summary>
        /// Gets IANA timezone ids by Microsoft timezone id.
        /// </summary>
        /// <param name="timeZoneId">Microsoft timezone id</param>
        /// <returns></returns>
        /// <exception cref="TimeZoneNotFoundException">IANA timezone not found</exception>
        public static IEnumerable<string> SystemToIana(string timeZoneId)
        {
            IEnumerable<string> ianaTimeZoneIds;

            // This dictionary is keyed by Windows id and yields the IANA group.
            if (!IanaToSystemMapping.TryGetValue(timeZoneId, out ianaTimeZoneIds))
                throw new TimeZoneNotFoundException();

            return ianaTimeZoneIds;
        }

        /// <summary>
        /// Gets time zone data by IANA timezone Id.
        /// </summary>
        /// <param name="timeZoneId">IANA timezone Id</param>
        /// <returns></returns>
        private static TimeZoneInfo GetTimeZoneByIanaId(string timeZoneId)
        {
            // Stays null, and is returned as null, when the IANA database has no entry for the id.
            TimeZoneInfo info = null;
            if (string.IsNullOrEmpty(timeZoneId))
                throw new System.ArgumentNullException("timeZoneId");

            // Get custom time zone data.
            TimeZoneSimple timeZoneDbInfo = IanaDatabase.GetTimeZoneSimple(timeZoneId);

            if (timeZoneDbInfo != null)
            {
                string standardName = timeZoneDbInfo.TimeZoneId;
                string daylightName = timeZoneDbInfo.TimeZoneId + " Daylight";
                TimeSpan baseUtcOffset = GetOffsetFrom(timeZoneDbInfo);

                // Now get the rules.
                TimeZoneInfo.AdjustmentRule[] rules = GetAdjustmentRules(timeZoneDbInfo);

                info = TimeZoneInfo.CreateCustomTimeZone(timeZoneDbInfo.TimeZoneId, baseUtcOffset, timeZoneDbInfo.TimeZoneId, standardName, daylightName, rules);
            }

            return info;
        }

        /// <summary>
        /// Gets time zone by IANA id.
        /// </summary>
        /// <param name="timeZoneId">IANA timezone id.</param> 
        /// <returns></returns>
        /// <remarks>
        /// Also suports Microsoft TimeZone ids.
        /// </remarks>
        public static TimeZoneInfo GetTimeZone(string timeZoneId)
        {
            // A slash marks the IANA "Area/Location" form; such ids skip the system lookup.
            if (timeZoneId.Contains('/')) //IANA timezone id is specified.
            {
                return GetTimeZoneByIanaId(timeZoneId);
            }
            
            // assuming that timeZoneId is Microsoft timezone id.
            try
            {
                // try to read TimeZoneInfo by Microsoft timezone id.
                return TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            }
            catch (TimeZoneNotFoundException)
            {
                // Ids without a slash that the system doesn't know are tried against the IANA
                // database as a last resort.
                return GetTimeZoneByIanaId(timeZoneId);
            }
        }

        /// <summary>
        /// Gets IANA timezone info.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<string> GetIanaTimeZones()
        {
            return IanaDatabase.TimeZones.Select(t => t.TimeZoneId);
        }

        /// <summary>
        /// Gets custom adjustment rules.
        /// </summary>
        /// <param name="timeZoneSimple">TimeZone information</param>
        /// <returns></returns>
        private static TimeZoneInfo.AdjustmentRule[] GetAdjustmentRules(TimeZoneSimple timeZoneSimple)
        {
            List<TimeZoneInfo.AdjustmentRule> rules = new List<TimeZoneInfo.AdjustmentRule>();

            // Rules from a list of explicit dates are built one by one; a recurrence rule gives one
            // rule from its start to its end, ending with the standard rule of the same index.
            for (int i = 0; i < timeZoneSimple.DaylightRules.Count; i++)
            {
                ZoneRuleSimple daylight = timeZoneSimple.DaylightRules[i];
                ZoneRuleSimple nextDaylight = (i + 1 < timeZoneSimple.DaylightRules.Count) ? timeZoneSimple.DaylightRules[i + 1] : null;

                DateTime daylightStart;
                DateTime daylightEnd;

                // The DST saving is the difference between the rule's offsets, e.g. OffsetFrom
                // +01:00 and OffsetTo +02:00 gives one hour.
                TimeSpan baseUtcOffsetDelta = daylight.OffsetTo - daylight.OffsetFrom;

                if (daylight.RecurrenceDates.Length > 0)
                {
                    // The rule's Start is the first occurrence, so it comes first, followed by the
                    // recurrence dates.
                    DateTime[] dateTimes = new DateTime[daylight.RecurrenceDates.Length + 1];
                    dateTimes[0] = daylight.Start;
                    Array.Copy(daylight.RecurrenceDates, 0, dateTimes, 1, daylight.RecurrenceDates.Length);

                    for (int k = 0; k < dateTimes.Length; k++)
                    {
                        // Each rule covers one day, because start and end are the same date.
                        daylightStart = dateTimes[k].Date;
                        daylightEnd = dateTimes[k].Date;

                        // Fixed-date transitions need only a time of day, so the time is moved
                        // onto DateTime.MinValue's date.
                        DateTime standardStartNew = DateTime.MinValue.Date + dateTimes[k].TimeOfDay;

                        TimeZoneInfo.TransitionTime daylightTransitionStart = TimeZoneInfo.TransitionTime.CreateFixedDateRule(standardStartNew, dateTimes[k].Month, dateTimes[k].Day);

                        // The end of DST is taken from the standard rule in force at this daylight
                        // date.
                        DateTime standard = GetStandandRuleFor(timeZoneSimple.StandardRules, dateTimes[k]);
                        DateTime standardEndNew = DateTime.MinValue.Date + standard.TimeOfDay;

                        TimeZoneInfo.TransitionTime daylightTransitionEnd = TimeZoneInfo.TransitionTime.CreateFixedDateRule(standardEndNew, standard.Month, standard.Day);

                        TimeZoneInfo.AdjustmentRule rule = TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(daylightStart, daylightEnd, baseUtcOffsetDelta, daylightTransitionStart, daylightTransitionEnd);
                        rules.Add(rule);
                    }
                }
                else if (daylight.RecurrenceRule != null)
                {
                    // Parameter Timezone Until Entries (Local): http://tools.ietf.org/html/rfc5545#section-3.3.10
                    daylightEnd = daylight.RecurrenceRule.Until == null ? DateTime.MaxValue.Date : daylight.RecurrenceRule.Until.Value.Date;
                    // Rules must not overlap: one that starts on the day the previous one ends starts
                    // the day after, and is left out if that is past its end.
                    daylightStart = rules.Count > 0 && rules[rules.Count - 1].DateEnd >= daylight.Start.Date ? rules[rules.Count - 1].DateEnd.AddDays(1) : daylight.Start.Date;
                    if (daylightStart <= daylightEnd)
                        rules.Add(TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(daylightStart, daylightEnd, baseUtcOffsetDelta, GetTransition(daylight), GetTransition(timeZoneSimple.StandardRules[i])));
                }

            }
            return rules.ToArray();
        }

        /// <summary>
        /// Get standand rule when daylight starts.
        /// </summary>
        /// <param name="standards">Standard rules.</param>
        /// <param name="daylight">Daylight date.</param>
        /// <returns></returns>
        private static DateTime GetStandandRuleFor(IEnumerable<ZoneRuleSimple> standards, DateTime daylight)
        {
            // Rules are ordered by Start, so "before" and "after" the daylight date follow
            // calendar order.
            IEnumerable<ZoneRuleSimple> orderedRules = standards.OrderBy(r => r.Start);
            ZoneRuleSimple lastStandardDateBeforeDaylight = orderedRules.LastOrDefault(r => r.Start <= daylight);

            // First, check if daylight rule will have any effect (with respect to until date).
            ZoneRuleSimple lastStandardDate = orderedRules.FirstOrDefault(r => r.Start > daylight);
            // With no standard rule on or before the daylight date, the next rule's start is used.
            RecurrenceRuleSimple recurrence = lastStandardDateBeforeDaylight?.RecurrenceRule;

            if (recurrence != null && recurrence.Until != null && recurrence.Until > daylight)
            {
                // Example: daylight in March with a recurrence month of October stays in the same
                // year; a recurrence month of February moves to the next year.
                int year = recurrence.Month > daylight.Month ? daylight.Year : daylight.Year + 1;

                DateTime dateTime = new DateTime(year, (int)recurrence.Month, recurrence.DayOfMonth);
                // Moves forward from DayOfMonth to the first matching weekday, e.g. the first
                // Sunday on or after the 25th.
                while (dateTime.DayOfWeek != recurrence.WeekDay)
                {
                    dateTime = dateTime.AddDays(1);
                }
                return dateTime;
            }
            else if (lastStandardDateBeforeDaylight != null)
            {
                // This takes the first listed date after the daylight date, and the list is used
                // in the order it is stored.
                DateTime until = lastStandardDateBeforeDaylight.RecurrenceDates.FirstOrDefault(d => d > daylight);
                if (until != default(DateTime)) // comparing DateTime to 'default' operator is allowed
                    return until;
            }

            // Use the first rule that starts after the daylight date.
            return lastStandardDate.Start;
        }

        /// <summary>
        /// Gets the transition of a recurrence rule: its WeekDay in the week of the month that
        /// holds DayOfMonth, at the time of day of Start.
        /// </summary>
        private static TimeZoneInfo.TransitionTime GetTransition(ZoneRuleSimple rule)
        {
            return TimeZoneInfo.TransitionTime.CreateFloatingDateRule(DateTime.MinValue.Date + rule.Start.TimeOfDay, rule.RecurrenceRule.Month, (rule.RecurrenceRule.DayOfMonth + 6) / 7, rule.RecurrenceRule.WeekDay);
        }

        /// <summary>
        /// Gets timezone base offset.
        /// </summary>
        /// <param name="timeZone">Timezone info.</param>
        /// <returns></returns>
        private static TimeSpan GetOffsetFrom(TimeZoneSimple timeZone)
        {
            TimeSpan? timeSpan = null;
            // The first daylight rule's OffsetFrom wins over the first standard rule's.
            if (timeZone.DaylightRules.Count > 0)
            {
                timeSpan = timeZone.DaylightRules[0].OffsetFrom;
            }
            if (timeZone.StandardRules.Count > 0)
            {
                if (timeSpan == null) timeSpan = timeZone.StandardRules[0].OffsetFrom;
            }
            if (timeSpan == null) throw new TimeZoneNotFoundException("Can't get base timezone UTC offset");

            return timeSpan.Value;
        }
    }
}
