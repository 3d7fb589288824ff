/*
 * Writes DAV:checkout-set for version resources. It holds an href to the versionable item only
 * when that item is checked out and this version is the newest one.
 */
using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    [PropertyHandler("checkout-set", "DAV:")]
    class CheckoutSetHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return (item is IVersion);
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IVersion version = (IVersion)item;
            IVersionableItem verItem = await version.GetVersionableItemAsync();
            // Only the tip version qualifies. With versions v1, v2, v3 and the item checked out,
            // v3 has no successor and lists the item, while v1 and v2 get an empty element.
            bool writeHref = verItem.IsCheckedOut && (await version.GetSuccessorAsync() == null); //the last version must be checked out.
            
            await writer.WriteStartElementAsync(null, "checkout-set", nsDav);
            // When the condition fails, the element is still written, empty.
            if (writeHref)  
            {
                await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, verItem);
            }
            await writer.WriteEndElementAsync();
        }
    }
}
