/*
 * Module identifiers numbered 1 to 6, two of them reserved.
 */
namespace GalsaZa.Collab
{
    public enum LicenseModule
    {
        CalDAV = 1,
        CardDAV = 2,
        iCalendar = 3,
        vCard = 4,
        Reserved5 = 5,
        Reserved6 = 6
    }
}
