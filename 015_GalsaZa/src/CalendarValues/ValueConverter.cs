/*
 * Converts between duration text such as "-P1DT2H" and TimeSpan, and formats or parses date-times
 * with Constants.UtcFormat in the invariant culture. ParseDuration throws on bad input, while
 * TryParseDuration and the nullable helpers wrap it. FormatDuration writes weeks when the span is
 * a whole number of weeks. Otherwise it writes days and a T section for hours, minutes and
 * seconds.
 */
namespace CalendarValues
{
    using System;
    using System.Globalization;
    using System.Linq;

    internal class ValueConverter
    {
        public static TimeSpan? ParseNullableDuration(string value)
        {
            // This never returns null; a parse failure comes out as the exception thrown by
            // ParseDuration.
            return new TimeSpan?(ValueConverter.ParseDuration(value));
        }

        public static bool TryParseDuration(string value, out TimeSpan output)
        {
            try
            {
                // Any exception from parsing turns into a false result with a zero output. That
                // includes a FormatException, an OverflowException from int.Parse, or a null input
                // failing at IndexOf.
                output = ValueConverter.ParseNullableDuration(value).Value;
                return true;
            }
            catch
            {
                output = default(TimeSpan);
                return false;
            }
        }

        public static DateTime? ParseDateTime(string value, DateTimeStyles styles)
        {
            DateTime v;
            // The text must match Constants.UtcFormat exactly under the given styles; anything
            // else returns null.
            if (DateTime.TryParseExact(value, Constants.UtcFormat, CultureInfo.InvariantCulture, styles, out v))
                return v;

            return null;
        }

        public static string FormatDateTime(DateTime? value)
        {
            return ValueConverter.FormatDateTime(value, Constants.UtcFormat);
        }

        public static string FormatDateTime(DateTime? value, string format)
        {
            // A null value gives an empty string rather than a formatted date.
            if (!value.HasValue || !value.HasValue)
                return string.Empty;

            return value.Value.ToString(format, CultureInfo.InvariantCulture);
        }

        public static string FormatDuration(TimeSpan? value)
        {
            if (!value.HasValue || !value.HasValue)
                return string.Empty;    

            return ValueConverter.FormatDuration(value.Value);
        }

        public static string FormatDuration(TimeSpan value)
        {
            var builder = new System.Text.StringBuilder();
            // The sign is written once at the front and each part is taken as an absolute value. A
            // span of minus one day two hours (Days -1, Hours -2) therefore becomes "-P1DT2H".
            if (value < TimeSpan.Zero)
                builder.Append("-");
            builder.Append("P");

            int days = Math.Abs(value.Days);
            int hours = Math.Abs(value.Hours);
            int minutes = Math.Abs(value.Minutes);
            int seconds = Math.Abs(value.Seconds);

            // For example, 14 days with no time parts writes "P2W", and 15 days writes "P15D".
            // Milliseconds are never written, and a zero span produces just "P".
            if (onlyWeeks(value))
            {
                builder.AppendFormat("{0}W", days/7);
            }
            else
            {
                if (days > 0)
                {
                    builder.AppendFormat("{0}D", days);
                }
                if (hours > 0 || minutes > 0 || seconds > 0)
                {
                    builder.Append("T");
                    if (hours > 0)
                        builder.AppendFormat("{0}H", hours);
                    if (minutes > 0)
                    {
                        builder.AppendFormat("{0}M", minutes);
                    }
                    if (seconds > 0)
                    {
                        // When hours and seconds are present but minutes are zero, an explicit 0M
                        // is written: one hour and five seconds becomes "PT1H0M5S".
                        if ((minutes == 0) && (hours > 0))
                            builder.AppendFormat("{0}M{1}S", minutes, seconds);
                        else
                            builder.AppendFormat("{0}S", seconds);
                    }
                }
            }

            return builder.ToString();
        }

        public static TimeSpan ParseDuration(string value)
        {
            // weekIndex holds the position of 'P'. Each designator is found by its first
            // occurrence, and each number is read from the text between the previous designator
            // and the next one.
            var weekIndex = value.IndexOf('P');
            var indexOfW = value.IndexOf('W');
            var indexOfD = value.IndexOf('D');
            var indexOfT = value.IndexOf('T');
            var indexOfH = value.IndexOf('H');
            var indexOfM = value.IndexOf('M');
            var indexOfS = value.IndexOf('S');

            bool negative = value.StartsWith("-");

            int days = 0;
            int hours = 0;
            int minutes = 0;
            int seconds = 0;

            if (indexOfW > -1)
            {
                // For "P2W" the text between P and W is "2", so days is 14. When W is present, any
                // D or T parts are ignored.
                var count = substring(value, weekIndex + 1, indexOfW - 1);
                days = (int.Parse(count))*7;
            }
            else
            {
                if (indexOfD > -1)
                {
                    var count = substring(value, weekIndex + 1, indexOfD - 1);
                    days = int.Parse(count);
                }
                if (indexOfT > -1)
                {
                    if (indexOfH > -1)
                    {
                        var count = substring(value, indexOfT + 1, indexOfH - 1);
                        hours = int.Parse(count);
                    }

                    if (indexOfM > -1)
                    {
                        // Minutes start after H if it is present and otherwise right after T, so
                        // "PT1H30M" reads "30". Seconds follow the same rule with M.
                        var count = indexOfH > -1
                                        ? substring(value, indexOfH + 1, indexOfM - 1)
                                        : substring(value, indexOfT + 1, indexOfM - 1);
                        minutes = int.Parse(count);
                    }

                    if (indexOfS > -1)
                    {
                        var count = indexOfM > -1
                                        ? substring(value, indexOfM + 1, indexOfS - 1)
                                        : substring(value, indexOfT + 1, indexOfS - 1);
                        seconds = int.Parse(count);
                    }
                }
            }
            // The TimeSpan constructor carries oversized parts into larger units, so "PT25H"
            // becomes one day and one hour.
            var retVal = new TimeSpan(days, hours, minutes, seconds);
            if (negative)
                retVal = retVal.Negate();

            // A zero result is rejected only when there is no 'P', or when there is no D, W or T.
            // So "P0D" and "PT0S" parse as zero, while "" and "P" throw FormatException.
            if (retVal == TimeSpan.Zero && (weekIndex < 0 || (indexOfT < 0 && indexOfD < 0 && indexOfW < 0)))
                throw new FormatException("The input string cannot be parsed");

            return retVal;
        }

        private static bool onlyWeeks(TimeSpan value)
        {
            // A span counts as only weeks when Days is a nonzero multiple of seven and hours,
            // minutes and seconds are all zero; milliseconds are not checked.
            if (value.Days == 0 || (value.Days%7) != 0)
                return false;
            if ((value.Hours != 0 || value.Minutes != 0) || value.Seconds != 0)
                return false;

            return true;
        }

        private static string substring(string value, int start, int end)
        {
            // The end index is inclusive: substring("P12D", 1, 2) returns "12".
            return value.Substring(start, (end - start) + 1);
        }
    }
}
