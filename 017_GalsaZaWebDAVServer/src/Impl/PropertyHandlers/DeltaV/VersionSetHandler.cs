/*
 * Writes DAV:version-set with one href per version of a history. The history is either the item
 * itself or, for a versionable item, the item's own history. The versions are written in the order
 * the history returns them.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    //http://www.webdav.org/specs/rfc3253.html#PROPERTY_version-set
    [PropertyHandler("version-set", "DAV:")]
    class VersionSetHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            // A versionable item qualifies only while it has a history. A history always
            // qualifies.
            return item is IHistory || ( item is IVersionableItem && (item as IVersionableItem).VersionHistory != null);
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IVersionableItem verItem = item as IVersionableItem;
            // The versionable test comes first. The item itself is used as the history only when
            // it is not a versionable item.
            IHistory history = verItem != null ? verItem.VersionHistory: item as IHistory;

            // The empty PropertyName array asks for the versions with no extra properties.
            var versionSet = await history.GetVersionSetAsync(new PropertyName[0]);
            var versions = versionSet.ToList<IVersion>();

            await writer.WriteStartElementAsync(null, "version-set", nsDav);
            // An empty version set still writes the version-set element, with no hrefs.
            foreach (IVersion version in versions)
            {
                await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, version);
            }
            await writer.WriteEndElementAsync();
        }
    }
}
