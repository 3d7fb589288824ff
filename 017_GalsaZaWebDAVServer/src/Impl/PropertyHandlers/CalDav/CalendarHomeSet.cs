/*
 * Writes the caldav calendar-home-set property as one href per calendar home. It applies only to
 * discovery items that have the feature enabled.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CalDav
{
    /// <summary>
    /// Represents the "calendar-home-set" property handler.
    /// </summary>
    [PropertyHandler("calendar-home-set", "urn:ietf:params:xml:ns:caldav")]
    class CalendarHomeSet : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            ICalendarDiscovery calendarDiscovery = (ICalendarDiscovery)item;

            await writer.WriteStartElementAsync(null, PropertyName.CALENDAR_HOME_SET.Name, PropertyName.CALENDAR_HOME_SET.Namespace);
            foreach (var calendarHome in await calendarDiscovery.GetCalendarHomeSetAsync())
            {
                // Each href is built from the home's Path, the request and the engine's
                // UseFullUris setting.
                await UrlUtil.WriteHrefAsync(writer, context.Request, calendarHome.Path, context.Engine.UseFullUris);
                
            }
            await writer.WriteEndElementAsync();
        }

	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            // The && evaluates the cast only after the type test, so CalendarHomeSetEnabled is
            // read only from ICalendarDiscovery items. When it is false, the property is not
            // handled for that item.
            return (item is ICalendarDiscovery && ((ICalendarDiscovery)item).CalendarHomeSetEnabled);
        }
    }
}
