/*
 * Reads the whole body of a calendar file into memory and writes it as the text of a caldav
 * calendar-data element, decoded with the engine's ContentEncoding.
 */
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.Search;
using GalsaZa.WebDAV.Server.Impl.Util;
using System;
using System.Linq;
using System.Net.Http;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CalDav
{
    /// <summary>
    /// Represents the "calendar-data" property handler.
    /// </summary>
    [PropertyHandler("calendar-data", "urn:ietf:params:xml:ns:caldav")]
    class CalendarData : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IContent content = (IContent)item;
            string data;
            using (MemoryStream stream = new MemoryStream())
            {
                // Reads from offset 0 for ContentLength bytes, buffering the entire content in a
                // MemoryStream before any text is produced.
                await content.ReadAsync(stream, 0, content.ContentLength);
                data = context.Engine.ContentEncoding.GetString(stream.ToArray());
            }

            // The decoded text is passed as element content, so the XmlWriter escapes characters
            // such as < and &.
            await writer.WriteElementStringAsync(null, PropertyName.CALENDAR_DATA.Name, PropertyName.CALENDAR_DATA.Namespace, data);
        }

	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is ICalendarFile;
        }
    }
}
