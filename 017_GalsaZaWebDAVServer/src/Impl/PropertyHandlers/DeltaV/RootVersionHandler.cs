/*
 * Writes DAV:root-version for version histories: a single href to the version that
 * GetRootVersionAsync returns.
 */
using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    //http://www.webdav.org/specs/rfc3253.html#PROPERTY_root-version
    [PropertyHandler("root-version", "DAV:")]
    class RootVersionHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            //All version-history resources MUST support this OPTIONAL property.
            return (item is IHistory);
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IHistory history = item as IHistory;
            // The root version is fetched before the element opens, so a failing lookup leaves no
            // half-written element.
            IVersion rootVersion = await history.GetRootVersionAsync();
            await writer.WriteStartElementAsync(null, "root-version", nsDav);
            // The href goes through the inherited WriteItemHrefAsync, with the engine cast to
            // DavEngineAsync.
            await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, rootVersion);
            await writer.WriteEndElementAsync();
        }
    }
}
