using System;
using System.Linq;
using System.Text;

namespace GalsaZa.Collab.Calendar
{
    /// <summary>
    /// Represents an item from a Byday rule. ex(3TU) - third Tuesday.
    /// </summary>
    public class DayRule
    {
        /// <summary>
        /// Location of weekday.
        /// </summary>
        public System.DayOfWeek Day { get; set; }

        /// <summary>
        /// Occurrence of weekday. ex: '-1' in '-1SU' - last Sunday.
        /// </summary>
        public short? Occurrence { get; set; }


        /// <summary>
        /// Creates an instance of a DayRule class.
        /// </summary>
        internal DayRule() { }

        /// <summary>
        /// Creates an instance of a DayRule class.
        /// </summary>
        /// <param name="day">Location of weekday.</param>
        /// <param name="occurrence">Occurrence ordinal. ex: '-1' in '-1SU' - last Sunday.</param>
        public DayRule(System.DayOfWeek day, short? occurrence)
        {
            Day = day;
            Occurrence = occurrence;
        }

        /// <summary>
        /// Creates a DayRule instance from its string representation.
        /// </summary>
        /// <param name="source">String representation of the DayRule instance.</param>
        public static DayRule Parse(string source)
        {
            // Null or empty input throws ArgumentNullException, and a one-character string throws
            // ArgumentException, so anything below has at least two characters.
            if (string.IsNullOrEmpty(source))
                throw new ArgumentNullException("source");
            if (source.Length < 2)
                throw new ArgumentException("Argument length must be greater or equal 2.", "source");

            // Exactly two characters means a bare weekday such as "SU". Occurrence then stays null
            // instead of zero.
            var dayPart = source;
            short? ordwkPart = null;
            if (source.Length > 2)
            {
                // For ex in '-15SU' dayPart = 'SU' , other part '-15' is ordwkpart
                // Get last two chars for dayPart
                dayPart = source.Substring(source.Length - 2);
                short tempOrdwkPart;
                // Everything before the last two characters must parse as a short. "-1SU" gives -1
                // and "+2MO" gives 2. A non-numeric prefix such as "XSU" throws.
                if(!short.TryParse(source.Substring(0, source.Length - 2), out tempOrdwkPart))
                    throw new ArgumentException("Couldn't parse 'ordwk' part");
                ordwkPart = tempOrdwkPart;
            }
            // The day code is checked only after the ordinal parsed, so "3XX" fails in
            // ParseDayOfWeek, not in the ordinal check.
            return new DayRule(ParseDayOfWeek(dayPart), ordwkPart);
        }

        /// <summary>
        /// Returns an object of DayRule from its string representation.
        /// </summary>
        /// <param name="source">String representation of the DayRule.</param>
        /// <param name="result">An output parameter in which will be returned object of DayRule from its string representation.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public static bool TryParse(string source, out DayRule result)
        {
            // Any exception from Parse, including the null and length checks, becomes a false
            // return with result set to null.
            try
            {
                result = Parse(source);
                return true;
            }
            catch
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// The ordinal, when present, is written before the two-letter code. Sunday with -1 gives
        /// "-1SU", and a null Occurrence gives just "SU".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            if (Occurrence.HasValue)
                sb.Append(Occurrence);
            sb.Append(FormatDayOfWeek(Day));
            return sb.ToString();
        }

        public override int GetHashCode()
        {
            // Rules equal under Equals always hash alike. Tuesday (2) with occurrence 3 hashes to
            // 6, and a bare Tuesday hashes to 2.
            return Occurrence.HasValue ? (int)Day * Occurrence.Value : (int)Day;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var dayRule = obj as DayRule;
            if (dayRule == null)
                return false;

            // A null Occurrence matches only another null, so "SU" and "1SU" are different rules.
            return Day == dayRule.Day && Occurrence == dayRule.Occurrence;
        }

        internal static DayOfWeek ParseDayOfWeek(string strDayOfWeek)
        {
            if (String.IsNullOrEmpty(strDayOfWeek))
                throw new ArgumentNullException("source");
            if (!(strDayOfWeek.Length == 2))
                throw new ArgumentException("Day of week length must be 2 chars.", "source");

            // Matching is case-insensitive, so "mo" and "MO" both give Monday.
            switch (strDayOfWeek.ToUpper())
            {
                case "MO":
                    return DayOfWeek.Monday;
                case "TU":
                    return DayOfWeek.Tuesday;
                case "WE":
                    return DayOfWeek.Wednesday;
                case "TH":
                    return DayOfWeek.Thursday;
                case "FR":
                    return DayOfWeek.Friday;
                case "SA":
                    return DayOfWeek.Saturday;
                case "SU":
                    return DayOfWeek.Sunday;
                default:
                    throw new ArgumentException(string.Format("Couldn't parse day of week: {0}", strDayOfWeek), "source");
            }
        }

        /// <summary>
        /// This is the reverse of ParseDayOfWeek, and the output is always upper case. A value
        /// outside the seven DayOfWeek members throws.
        /// </summary>
        internal static string FormatDayOfWeek(DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    return "MO";
                case DayOfWeek.Tuesday:
                    return "TU";
                case DayOfWeek.Wednesday:
                    return "WE";
                case DayOfWeek.Thursday:
                    return "TH";
                case DayOfWeek.Friday:
                    return "FR";
                case DayOfWeek.Saturday:
                    return "SA";
                case DayOfWeek.Sunday:
                    return "SU";
                default:
                    throw new ArgumentException();
            }
        }
    }
}
