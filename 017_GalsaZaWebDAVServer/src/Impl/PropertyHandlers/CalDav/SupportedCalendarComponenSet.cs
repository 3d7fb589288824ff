/*
 * Writes a calendar folder's supported component types as the caldav
 * supported-calendar-component-set element. Each type becomes one comp element whose name
 * attribute is the enum value's name.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CalDav
{
    /// <summary>
    /// Represents the "supported-calendar-component-set" property handler.
    /// </summary>
    [PropertyHandler("supported-calendar-component-set", "urn:ietf:params:xml:ns:caldav")]
    class SupportedCalendarComponenSet : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            ICalendarFolder calendarFolder = (ICalendarFolder)item;

            await writer.WriteStartElementAsync(null, PropertyName.SUPPORTED_CALENDAR_COMPONENT_SET.Name,
                PropertyName.SUPPORTED_CALENDAR_COMPONENT_SET.Namespace);

            foreach (CalendarComponentType componentType in calendarFolder.SupportedComponentTypes)
            {
                // The enum name is used as-is. For example, a value named VTODO produces a comp
                // element with name="VTODO".
                await WriteSupportedSetAsync(writer, componentType.ToString());
            }

            await writer.WriteEndElementAsync();
        }

	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is ICalendarFolder;
        }

        /// <summary>
        /// Writes one empty caldav comp element. The name attribute has a null namespace, so it is
        /// written unqualified.
        /// </summary>
        private async Task WriteSupportedSetAsync(XmlWriter writer, string setName)
        {
            await writer.WriteStartElementAsync(null, "comp", nsCalDav);
            await writer.WriteAttributeStringAsync(null, "name", null, setName);
            await writer.WriteEndElementAsync();
        }
    }
}
