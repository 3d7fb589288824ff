using System;
using CalendarValues;

namespace GalsaZa.Collab.Calendar
{
    /// <summary>
    /// Represents a period of time given by a start and either an end or a duration.
    /// </summary>
    public class TimePeriod
    {
        /// <summary>
        /// Only End is set, so Duration stays null.
        /// </summary>
        public TimePeriod(Date start, Date end)
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// Only Duration is set, so End stays null. FormatPeriod therefore writes the duration.
        /// </summary>
        public TimePeriod(Date start, TimeSpan? duration)
        {
            Start = start;
            Duration = duration;
        }

        public Date Start { get; private set; }

        public Date End { get; private set; }

        public TimeSpan? Duration { get; private set; }

        /// <summary>
        /// Creates a TimePeriod instance from its string representation.
        /// </summary>
        /// <param name="strTimePeriod">String representation of the period.</param>
        public static TimePeriod Parse(string strTimePeriod)
        {
            // Null or empty input throws ArgumentNullException. Any other failure becomes a
            // FormatException.
            if (string.IsNullOrEmpty(strTimePeriod))
                throw new ArgumentNullException("strTimePeriod");
            TimePeriod timePeriod;
            if (TryParse(strTimePeriod, out timePeriod))
                return timePeriod;
            throw new FormatException("Failed to parse time period.");
        }

        /// <summary>
        /// Tries to create a TimePeriod instance from its string representation.
        /// </summary>
        /// <param name="strTimePeriod">String representation of the period.</param>
        /// <param name="timePeriod">Parsed period or null.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public static bool TryParse(string strTimePeriod, out TimePeriod timePeriod)
        {
            timePeriod = null;
            if (string.IsNullOrEmpty(strTimePeriod))
                return false;

            Date start = null;
            // The text is split on '/'. Only the first two parts are read, and any further parts
            // are ignored.
            string[] parts = strTimePeriod.Split(new char[] { '/' });
            if (parts.Length != 0)
            {
                // A start that fails to parse leaves start null instead of failing the whole
                // parse.
                Date.TryParseDate(parts[0], out start);
            }

            Date end = null;
            TimeSpan? duration = null;
            if (parts.Length > 1)
            {
                string secondPart = parts[1];
                // A second part beginning with "P", in any case, is read as a duration. Anything
                // else is read as an end date.
                if (secondPart.StartsWith("P", StringComparison.InvariantCultureIgnoreCase))
                {
                    TimeSpan parsedDuration;
                    // A bad duration leaves duration null and does not fall back to trying a date.
                    duration = ValueConverter.TryParseDuration(secondPart, out parsedDuration) ? parsedDuration : (TimeSpan?)null;
                }
                else
                {
                    Date.TryParseDate(secondPart, out end);
                }
            }

            // The parse fails only if nothing usable was found. "start/garbage" still succeeds
            // with just a start.
            if (start == null && end == null && !duration.HasValue)
                return false;

            // When a duration parsed, End is always null, because the two are never stored
            // together.
            if (duration.HasValue)
                timePeriod = new TimePeriod(start, duration);
            else
                timePeriod = new TimePeriod(start, end);
            return true;
        }

        internal string FormatPeriod()
        {
            // A missing start becomes an empty string, so the output can begin with "/".
            string startText = Start != null ? ValueConverter.FormatDateTime(Start.DateVal) : string.Empty;
            string endText = string.Empty;
            // End takes precedence over Duration. With neither set, the output ends in "/".
            if (End != null)
                endText = ValueConverter.FormatDateTime(End.DateVal);
            else if (Duration.HasValue)
                endText = ValueConverter.FormatDuration(Duration.Value);
            return string.Format("{0}/{1}", startText, endText);
        }
    }
}
