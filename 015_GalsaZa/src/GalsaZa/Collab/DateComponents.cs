/*
 * Flags for the parts of a date and time. Date is 7, Time is 120 and DateAndTime is 127.
 */
using System;

namespace GalsaZa.Collab
{
    [Flags]
    public enum DateComponents
    {
        Year = 1,
        Month = 2,
        Day = 4,
        Hours = 8,
        Minutes = 16,
        Seconds = 32,
        Milliseconds = 64,
        Date = 1 | 2 | 4,
        Time = Hours | Minutes | Seconds | Milliseconds,
        DateAndTime = Date | Time,
    }
}
