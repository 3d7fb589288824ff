/*
 * Lists, for every item, each property name that the engine reports for it. Each name is written
 * as a supported-live-property wrapping a prop element, which holds an empty element in that
 * property's own namespace.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    [PropertyHandler("supported-live-property-set", "DAV:")]
    class SupportedLivePropertySetHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            // ToList reads the engine's whole sequence before any XML is written, so a failure
            // there leaves no open element.
            var props = (context.Engine as DavEngineAsync).GetPropertiesForItem(item).ToList();
            await writer.WriteStartElementAsync(null, "supported-live-property-set", nsDav);
            foreach (PropertyName name in props)
            {
                await writer.WriteStartElementAsync(null, "supported-live-property", nsDav);
                await writer.WriteStartElementAsync(null, "prop", nsDav);
                // Each name keeps its own namespace, so CalDAV or CardDAV properties appear under
                // their own namespaces rather than DAV.
                await writer.WriteElementStringAsync(null, name.Name, name.Namespace, string.Empty);
                await writer.WriteEndElementAsync();
                await writer.WriteEndElementAsync();
            }
            await writer.WriteEndElementAsync();
        }
    }
}
