/*
 * Writes a calendar folder's MaxResourceSize value as the text of the caldav max-resource-size
 * element.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CalDav
{
	/// <summary>
	/// Represents the "calendar-max-resource-size" property handler.
	/// </summary>
	[PropertyHandler("max-resource-size", "urn:ietf:params:xml:ns:caldav")]
    class CalendarMaxResourceSize : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            ICalendarFolder calendarFolder = (ICalendarFolder)item;

            // The name and namespace come from the PropertyName constant. The size is written as
            // its ToString result.
            await writer.WriteElementStringAsync(null, PropertyName.CALENDAR_MAX_RESOURCE_SIZE.Name,
                PropertyName.CALENDAR_MAX_RESOURCE_SIZE.Namespace, calendarFolder.MaxResourceSize.ToString());
        }

	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is ICalendarFolder;
        }
    }
}
