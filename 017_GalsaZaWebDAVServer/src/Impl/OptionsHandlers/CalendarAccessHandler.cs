using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.Extensibility;

namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that provides information about if a CalDAV or CardDAV service is available to the user for accessing a calendar resource.
    /// </summary>
    [OptionsHandler("calendar-access")]
    class CalendarAccessHandler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            // Only calendar items report calendar-access; CalendarserverSharingHandler uses the
            // same test.
            return item is ICalendarItem;
        }
    }
}
