/*
 * Writes DAV:successor-set for version resources. It follows successor links forward from the
 * given version and writes one href for each later version, nearest first.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    [PropertyHandler("successor-set", "DAV:")]
    class SuccessorSetHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return (item is IVersion);
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            List<IVersion> successors = new List<IVersion>();
            IVersion succ = (IVersion)item;
            // The item itself is never added, because the first call already moves to its
            // successor. From v1 in the chain v1 to v2 to v3 the list is v2, v3, and the newest
            // version gets an empty element.
            do
            {
                succ = await succ.GetSuccessorAsync();
                if (succ != null)
                {
                    successors.Add(succ);
                }
            }
            while (succ != null);

            await writer.WriteStartElementAsync(null, "successor-set", nsDav);
            foreach (IVersion s in successors)
            {
                await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, s);
            }
            await writer.WriteEndElementAsync();
        }
    }
}
