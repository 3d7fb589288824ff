/*
 * Writes DAV:version-history as an href to a history. For a versionable item it is the item's own
 * history; for a version it is the history of the item the version belongs to. The element is
 * written empty when that item has no history.
 */
using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    //http://www.webdav.org/specs/rfc3253.html#PROPERTY_version-history
    [PropertyHandler("version-history", "DAV:")]
    class VersionHistoryHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return (item is IVersion || item is IVersionableItem);
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IVersionableItem verItem = item as IVersionableItem;
            IVersion version = item as IVersion;
            // A version first resolves to its versionable item, so every version of one item
            // points at the same history.
            if (version != null)
                verItem = await version.GetVersionableItemAsync();

            await writer.WriteStartElementAsync(null, "version-history", nsDav);
            // An item with no history still gets the element, with no href inside.
            if (verItem.VersionHistory != null)                
                await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, verItem.VersionHistory);
            await writer.WriteEndElementAsync();
        }
    }
}
