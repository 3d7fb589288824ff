/*
 * Parses and writes iCalendar/vCard date, date-time and time text as a DateTime plus flags saying
 * which parts are present. TryParseDate strips a trailing Z or numeric offset, then tries the
 * date-time formats, the date formats and the time formats in that order, and the first match
 * decides the parts. The IRawProperty constructor reuses it and narrows the parts to date-only on
 * VALUE=DATE. A() writes the basic form back from the same flags, so ToString and MergeValues give
 * the same text.
 */
using System;
using System.Globalization;
using System.Linq;

namespace GalsaZa.Collab
{
    /// <summary>
    /// A date, time or date-time value together with the parts of it that are given.
    /// </summary>
    public class Date
    {
        /// <summary>
        /// The forms --MMdd and --MM-dd have no year and ---dd has only a day; yyyy-MM and yyyy are
        /// told apart later by their lengths of 7 and 4.
        /// </summary>
        private static readonly string[] DateFormats = { "yyyyMMdd", "yyyy-MM-dd", "--MMdd", "--MM-dd", "---dd", "yyyy-MM", "yyyy" };
        private static readonly string[] DateTimeFormats = { "yyyyMMdd'T'HHmmss", "yyyyMMdd'T'HHmm", "yyyyMMdd'T'HH", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd'T'HH:mm", "--MMdd'T'HHmmss", "yyyy-MM-dd'T'HH:mm:ss.fff" };
        /// <summary>
        /// Time-only forms, with or without the leading T.
        /// </summary>
        private static readonly string[] TimeFormats = { "'T'HHmmss", "'T'HHmm", "'T'HH", "'T'HH:mm:ss", "HHmmss", "HH:mm:ss" };

        /// <summary>
        /// Defaults to a full date and time when no parts are given.
        /// </summary>
        public Date(DateTime dateVal, DateComponents components = DateComponents.DateAndTime)
        {
            DateVal = dateVal;
            Components = components;
        }

        /// <summary>
        /// Reads the raw property's value; VALUE=DATE marks a date without time.
        /// </summary>
        internal Date(IRawProperty property)
        {
            Date date;
            if (!TryParseDate(property.RawValue, out date))
                throw new FormatException("The value is not a date: " + property.RawValue);
            DateVal = date.DateVal;
            Components = date.Components;
            // ParameterList returns the values of every VALUE parameter, matched ignoring case;
            // any time already parsed stays in DateVal, and only the flags narrow.
            if (property.Parameters["VALUE"].Any(v => v.Equals("DATE", StringComparison.OrdinalIgnoreCase)))
                Components = DateComponents.Date;
        }

        public DateTime DateVal { get; private set; }

        public DateComponents Components { get; private set; }

        /// <summary>
        /// Parses an iCalendar/vCard date, date-time or time. A trailing Z gives a UTC value, a
        /// trailing numeric offset is applied and gives a UTC value too.
        /// </summary>
        public static bool TryParseDate(string value, out Date date)
        {
            date = null;
            if (string.IsNullOrEmpty(value)) return false;
            value = value.Trim();
            DateTimeKind kind = DateTimeKind.Unspecified;
            TimeSpan offset = TimeSpan.Zero;
            // A lower-case z also counts as UTC.
            if (value.EndsWith("Z", StringComparison.OrdinalIgnoreCase))
            {
                kind = DateTimeKind.Utc;
                value = value.Substring(0, value.Length - 1);
            }
            else
            {
                // A minus is an offset candidate only when there is a T, because date-only values
                // use hyphens as separators; the next check also requires it to come after the T.
                int sign = Math.Max(value.LastIndexOf('+'), value.IndexOf('T') >= 0 ? value.LastIndexOf('-') : -1);
                if (sign > value.IndexOf('T') && value.IndexOf('T') >= 0)
                {
                    // Example: 20240305T101500+02:00 gives sign 15 and off 0200, so h is 2 and m
                    // is 0, and the value becomes 20240305T101500.
                    string off = value.Substring(sign + 1).Replace(":", "");
                    int h, m = 0;
                    // Two digits give hours only, and four give hours and minutes; if the digits
                    // do not parse, the suffix stays on the value.
                    if (off.Length >= 2 && int.TryParse(off.Substring(0, 2), out h) && (off.Length < 4 || int.TryParse(off.Substring(2, 2), out m)))
                    {
                        offset = new TimeSpan(h, m, 0);
                        if (value[sign] == '-') offset = offset.Negate();
                        kind = DateTimeKind.Utc;
                        value = value.Substring(0, sign);
                    }
                }
            }

            DateTime parsed;
            DateTimeStyles styles = DateTimeStyles.AllowWhiteSpaces;
            if (DateTime.TryParseExact(value, DateTimeFormats, CultureInfo.InvariantCulture, styles, out parsed))
            {
                // A date-time starting with -- has no year, so the Year flag is cleared.
                DateComponents components = value.StartsWith("--") ? DateComponents.DateAndTime & ~DateComponents.Year : DateComponents.DateAndTime;
                // Subtracting the offset turns local time into UTC: 10:15 at +02:00 becomes 08:15
                // UTC.
                date = new Date(DateTime.SpecifyKind(parsed - offset, kind), components);
                return true;
            }
            if (DateTime.TryParseExact(value, DateFormats, CultureInfo.InvariantCulture, styles, out parsed))
            {
                DateComponents components = DateComponents.Date;
                // The --- test must come first, because ---dd also starts with --.
                if (value.StartsWith("---")) components = DateComponents.Day;
                else if (value.StartsWith("--")) components = DateComponents.Month | DateComponents.Day;
                else if (value.Length == 7) components = DateComponents.Year | DateComponents.Month;
                else if (value.Length == 4) components = DateComponents.Year;
                date = new Date(DateTime.SpecifyKind(parsed, kind), components);
                return true;
            }
            if (DateTime.TryParseExact(value, TimeFormats, CultureInfo.InvariantCulture, styles, out parsed))
            {
                // A time-only value sits on the first day of DateTime.MinValue; only its time of
                // day, shifted by the offset, is kept.
                date = new Date(DateTime.SpecifyKind(DateTime.MinValue.Add(parsed.TimeOfDay - offset), kind), DateComponents.Time);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the value in the basic format, leaving out the parts that are not given.
        /// </summary>
        internal string A()
        {
            string text = string.Empty;
            // Month and day are written in basic form: March 5 without a year gives --0305, and a
            // day alone gives ---05.
            if ((Components & DateComponents.Date) != 0)
            {
                text = (Components & DateComponents.Year) != 0 ? DateVal.ToString("yyyy", CultureInfo.InvariantCulture) : "--";
                if ((Components & DateComponents.Month) != 0) text += DateVal.ToString("MM", CultureInfo.InvariantCulture);
                else if ((Components & DateComponents.Day) != 0) text += "-";
                if ((Components & DateComponents.Day) != 0) text += DateVal.ToString("dd", CultureInfo.InvariantCulture);
            }
            // Time is always written as HHmmss, with Z only for the UTC kind; an offset that was
            // read in has already been folded into UTC.
            if ((Components & DateComponents.Time) != 0)
            {
                text += DateVal.ToString("'T'HHmmss", CultureInfo.InvariantCulture);
                if (DateVal.Kind == DateTimeKind.Utc) text += "Z";
            }
            return text;
        }

        /// <summary>
        /// The value as one item of a comma-separated date list.
        /// </summary>
        internal string MergeValues()
        {
            return A();
        }

        public override string ToString()
        {
            return A();
        }
    }
}
