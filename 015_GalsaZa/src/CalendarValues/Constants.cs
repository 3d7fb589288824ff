namespace CalendarValues
{
    internal static class Constants
    {
        /// <summary>
        /// Date-time in UTC as iCalendar and vCard write it, e.g. 19970714T173000Z.
        /// </summary>
        public static readonly string UtcFormat = "yyyyMMdd'T'HHmmss'Z'";
    }
}
