/*
 * Writes a calendar folder's MaxInstances value as the text of the caldav max-instances element.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CalDav
{
	/// <summary>
	/// Represents the "calendar-max-instances" property handler.
	/// </summary>
	[PropertyHandler("max-instances", "urn:ietf:params:xml:ns:caldav")]
    class CalendarMaxInstances : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            ICalendarFolder calendarFolder = (ICalendarFolder)item;

            // The name and namespace come from the PropertyName constant. The number is written as
            // its ToString result.
            await writer.WriteElementStringAsync(null, PropertyName.CALENDAR_MAX_INSTANCES.Name, 
                PropertyName.CALENDAR_MAX_INSTANCES.Namespace, calendarFolder.MaxInstances.ToString());
        }

	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is ICalendarFolder;
        }
    }
}
