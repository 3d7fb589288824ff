/*
 * Writes DAV:predecessor-set as a list of hrefs. The chain of predecessor links is followed back
 * until it ends, for a version or for a checked-out versionable item that has a history. For the
 * checked-out item, its current version is listed first.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    [PropertyHandler("predecessor-set", "DAV:")]
    class PredecessorSetHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            // A versionable item qualifies only while it has a history and is checked out. A
            // version always qualifies.
            return (item is IVersion || (item is IVersionableItem && (item as IVersionableItem).VersionHistory != null && (item as IVersionableItem).IsCheckedOut));
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            List<IVersion> predecessors = new List<IVersion>();
            IVersion version = item as IVersion;
            // For a checked-out item, the current version itself opens the list, because the next
            // check-in builds on it.
            if (version == null)
            {
                IVersionableItem verItem = item as IVersionableItem;
                version = await verItem.VersionHistory.GetCurrentVersionAsync();
                predecessors.Add(version);
            }

            IVersion predecessor = version;
            // The walk continues until GetPredecessorAsync returns null. An item checked out with
            // the chain v3 to v2 to v1 gives v3, v2, v1. The version v3 alone gives v2, v1, and a
            // first version gives an empty set.
            do
            {
                predecessor = await predecessor.GetPredecessorAsync();
                if (predecessor != null)
                {
                    predecessors.Add(predecessor);
                }
            }
            while (predecessor != null);

            await writer.WriteStartElementAsync(null, "predecessor-set", nsDav);
            foreach (IVersion v in predecessors)
            {
                await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, v);
            }
            await writer.WriteEndElementAsync();
        }
    }
}
