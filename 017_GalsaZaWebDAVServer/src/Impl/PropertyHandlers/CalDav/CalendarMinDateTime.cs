/*
 * Writes a calendar folder's earliest allowed UTC date-time as the caldav min-date-time element.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CalDav
{
	/// <summary>
	/// Represents the "calendar-min-date-time" property handler.
	/// </summary>
	[PropertyHandler("min-date-time", "urn:ietf:params:xml:ns:caldav")]
    class CalendarMinDateTime : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            ICalendarFolder calendarFolder = (ICalendarFolder)item;

            // The text comes from CalendarUtil.FromatUtcDateTime applied to UtcMinDateTime. This
            // matches how max-date-time is formatted.
            await writer.WriteElementStringAsync(null, PropertyName.CALENDAR_MIN_DATE_TIME.Name,
                PropertyName.CALENDAR_MIN_DATE_TIME.Namespace, CalendarUtil.FromatUtcDateTime(calendarFolder.UtcMinDateTime));
        }

	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is ICalendarFolder;
        }
    }
}
