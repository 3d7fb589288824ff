/*
 * Writes a calendar folder's latest allowed UTC date-time as the caldav max-date-time element.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CalDav
{
	/// <summary>
	/// Represents the "calendar-max-date-time" property handler.
	/// </summary>
	[PropertyHandler("max-date-time", "urn:ietf:params:xml:ns:caldav")]
    class CalendarMaxDateTime : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            ICalendarFolder calendarFolder = (ICalendarFolder)item;

            // The text comes from CalendarUtil.FromatUtcDateTime applied to UtcMaxDateTime. The
            // same formatting is used for min-date-time, so both bounds share one format.
            await writer.WriteElementStringAsync(null, PropertyName.CALENDAR_MAX_DATE_TIME.Name,
                PropertyName.CALENDAR_MAX_DATE_TIME.Namespace, CalendarUtil.FromatUtcDateTime(calendarFolder.UtcMaxDateTime));
        }

	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is ICalendarFolder;
        }
    }
}
