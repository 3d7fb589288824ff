/*
 * Writes a calendar folder's CalendarDescription as the text of the caldav calendar-description
 * element.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CalDav
{
    /// <summary>
    /// Represents the "calendar-description" property handler.
    /// </summary>
    [PropertyHandler("calendar-description", "urn:ietf:params:xml:ns:caldav")]
    class CalendarDescription : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            ICalendarFolder calendarFolder = (ICalendarFolder)item;
            // The description is passed straight through as element text, and the XmlWriter
            // escapes it.
            await writer.WriteElementStringAsync(null, PropertyName.CALENDAR_DESCRIPTION.Name, PropertyName.CALENDAR_DESCRIPTION.Namespace, 
                calendarFolder.CalendarDescription);
        }

	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is ICalendarFolder;
        }
    }
}
