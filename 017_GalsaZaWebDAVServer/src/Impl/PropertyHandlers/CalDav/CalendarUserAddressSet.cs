/*
 * Writes a scheduling principal's calendar user addresses as DAV:href children of the caldav
 * calendar-user-address-set element.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CalDav
{
	/// <summary>
	/// Represents the "calendar-user-address-set" property handler.
	/// </summary>
	[PropertyHandler("calendar-user-address-set", "urn:ietf:params:xml:ns:caldav")]
    class CalendarUserAddressSet : PropertyHandlerBase 
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            ISchedulingPrincipal principal = (ISchedulingPrincipal)item;

            await writer.WriteStartElementAsync(null, PropertyName.CALENDAR_USER_ADDRESS_SET.Name,
                PropertyName.CALENDAR_USER_ADDRESS_SET.Namespace);

            foreach (string userAddress in await principal.GetCalendarUserAddressSetAsync())
            {
                // Each address string is written verbatim as href text. Unlike the other href
                // properties, it does not go through UrlUtil, so it is neither made absolute nor
                // altered by UseFullUris.
                await writer.WriteElementStringAsync(null, "href", nsDav, userAddress);
            }

            await writer.WriteEndElementAsync();
        }

	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is ISchedulingPrincipal;
        }
    }
}
