using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.Extensibility;

namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that provides information about if the resource is available as a schedule inbox, outbox or scheduling principal.
    /// </summary>
    [OptionsHandler("calendar-auto-schedule")]
    class CalendarAutoScheduleHandler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            // Auto-scheduling is advertised for scheduling principals and for both schedule inbox
            // and outbox folders.
            return (item is ISchedulingPrincipal || item is IScheduleInboxFolder || item is IScheduleOutboxFolder);
        }
    }
}
