using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Acl;


namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Acl
{
    /// <summary>
    /// Represents the <b>inherited-acl-set</b> property that returns the items whose ACLs the resource inherits.
    /// </summary>
    [PropertyHandler("inherited-acl-set", "DAV:")]
    class InheritedAclSetHandler : PropertyHandlerBase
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
            // The cast relies on AppliesTo having admitted only IAclHierarchyItem items.
            IEnumerable<IHierarchyItem> inheritedAclSet = await aclItem.GetInheritedAclSetAsync();

            // An empty inherited set still yields the empty element rather than omitting the
            // property.
            await writer.WriteStartElementAsync(null, "inherited-acl-set", nsDav);
            foreach (IHierarchyItem inhItem in inheritedAclSet)
            {
                // The engine is passed as DavEngineAsync, and the cast gives null if the engine is
                // of another type.
                await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, inhItem);
            }
            await writer.WriteEndElementAsync();
        }
    }
}
