/*
 * Writes a calendar folder's MaxAttendeesPerInstance as the text of the caldav
 * max-attendees-per-instance element.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CalDav
{
    /// <summary>
    /// Represents the "calendar-max-attendees-per-instance" property handler.
    /// </summary>
    [PropertyHandler("max-attendees-per-instance", "urn:ietf:params:xml:ns:caldav")]
    class CalendarMaxAttendeesPerInstance : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            ICalendarFolder calendarFolder = (ICalendarFolder)item;

            // The element name and namespace come from the PropertyName constant, not the
            // attribute above. The value is written in whatever form its ToString gives.
            await writer.WriteElementStringAsync(null, PropertyName.CALENDAR_MAX_ATTENDESS_PER_INSTANCE.Name,
                PropertyName.CALENDAR_MAX_ATTENDESS_PER_INSTANCE.Namespace, calendarFolder.MaxAttendeesPerInstance.ToString());
        }

	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is ICalendarFolder;
        }
    }
}
