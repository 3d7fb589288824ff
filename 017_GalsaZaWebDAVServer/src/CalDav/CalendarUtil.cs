/*
 * Formats a DateTime as a compact iCalendar-style timestamp with invariant culture; the value is
 * not converted, so callers pass UTC.
 */
using System;
using System.Globalization;

namespace GalsaZa.WebDAV.Server.CalDav
{
    internal static class CalendarUtil
    {
        private const string CalendarUtcDateTimeFormat = "yyyyMMddTHHmmssZ";

        internal static string FromatUtcDateTime(DateTime dateTime)
        {
            return dateTime.ToString(CalendarUtcDateTimeFormat, CultureInfo.InvariantCulture);
        }
    }
}
