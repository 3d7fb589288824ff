/*
 * Lists the privileges the current user holds on an ACL item as a DAV:current-user-privilege-set
 * element.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Acl
{
    /// <summary>
    /// Represents the "current-user-privilege-set" property handler.
    /// </summary>
    [PropertyHandler("current-user-privilege-set", "DAV:")]
    class CurrentUserPrivilegeSetHandler : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IAclHierarchyItem; 
        }

	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IAclHierarchyItem aclItem = (IAclHierarchyItem)item;
            var privileges = await aclItem.GetCurrentUserPrivilegeSetAsync();

            await writer.WriteStartElementAsync(null, "current-user-privilege-set", nsDav);
            // Each privilege is written as an empty element named by its Name in its own
            // Namespace, inside a DAV:privilege wrapper. An empty set produces an element with no
            // children.
            foreach (Privilege priv in privileges)
            {
                await writer.WriteStartElementAsync(null, "privilege", nsDav);
                await writer.WriteElementStringAsync(null, priv.Name, priv.Namespace, string.Empty);
                await writer.WriteEndElementAsync();
            }
            await writer.WriteEndElementAsync();
        }
    }
}
