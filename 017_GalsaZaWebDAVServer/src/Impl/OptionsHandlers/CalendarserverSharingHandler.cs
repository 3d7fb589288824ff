using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.Extensibility;

namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that provides information about if a calendarserver sharing protocol service is available to the user for accessing a calendar resource.
    /// </summary>
    [OptionsHandler("calendarserver-sharing")]
    class CalendarserverSharingHandler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            // Calendar sharing is offered on every calendar item, with the same condition as
            // calendar-access.
            return item is ICalendarItem;
        }
    }
}
