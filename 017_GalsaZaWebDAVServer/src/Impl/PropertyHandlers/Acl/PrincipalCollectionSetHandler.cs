using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Acl;


namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Acl
{
    /// <summary>
    /// Represents the <b>Principal-collection-set</b> that is a collection of containers with principals.
    /// </summary>
    [PropertyHandler("principal-collection-set", "DAV:")]
    class PrincipalCollectionSetHandler : PropertyHandlerBase
    {
        /// <summary>
        /// Checks whether this property belongs to the specified IHierarchyItem instance.
        /// </summary>
        /// <param name="item">The item to check for.</param>
        /// <returns>True if this property belongs to the item.</returns>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IAclHierarchyItem;
        }

        /// <summary>
        /// Writes this property to the provided XmlWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter instance for writing the property.</param>
        /// <param name="item">The IHierarchyItem instance that the property belongs to.</param>
        /// <param name="context">The ContextAsync instance with the context of the operation</param>
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IAclHierarchyItem aclItem = item as IAclHierarchyItem;
            // The set is materialized into a list before any output is written, so enumeration
            // errors surface before the start element.
            List<IPrincipalFolder> principalCollectionSet = (await aclItem.GetPrincipalCollectionSetAsync()).ToList();

            // An empty collection set still produces the empty element.
            await writer.WriteStartElementAsync(null, "principal-collection-set", nsDav);
            foreach (var it in principalCollectionSet)
            {
                // Each principal folder is written as an href through the shared base helper.
                await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, it);
            }
            await writer.WriteEndElementAsync();
        }
    }
}
