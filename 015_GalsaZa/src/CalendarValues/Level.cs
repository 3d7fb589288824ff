/*
 * Five ordered levels, from Lowest at 0 to Highest at 4.
 */
namespace CalendarValues
{
    internal enum Level
    {
        Lowest,
        Low,
        Medium,
        High,
        Highest
    }
}
