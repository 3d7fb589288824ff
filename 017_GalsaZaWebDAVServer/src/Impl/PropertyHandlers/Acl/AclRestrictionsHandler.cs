/*
 * Writes the item's ACL restrictions as a DAV:acl-restrictions element. The grant-only and
 * no-invert flags each appear as an empty child only when set. All required principals are written
 * through PrincipalWriter under a single required-principal wrapper.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Acl
{
    /// <summary>
    /// Represents the "acl-restrictions" property handler.
    /// </summary>
    [PropertyHandler("acl-restrictions", "DAV:")]
    class AclRestrictionsHandler : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IAclHierarchyItem;
        }

	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            // The as cast yields null for a non-ACL item, and the next call would then throw.
            // AppliesTo limits this handler to IAclHierarchyItem.
            IAclHierarchyItem aclItem = item as IAclHierarchyItem;

            AclRestriction restrictions = await aclItem.GetAclRestrictionsAsync();
            await writer.WriteStartElementAsync(null, "acl-restrictions", nsDav);

            if (restrictions.GrantOnly)
            {
                await writer.WriteElementStringAsync(null, "grant-only", nsDav, string.Empty);
            }

            if (restrictions.NoInvert)
            {
                await writer.WriteElementStringAsync(null, "no-invert", nsDav, string.Empty);
            }

            // The required-principal wrapper is left out entirely when the list is empty.
            // Otherwise every principal shares that one wrapper rather than getting one wrapper
            // each.
            if (restrictions.RequiredPrincipals.Count > 0)
            {
                await writer.WriteStartElementAsync(null, "required-principal", nsDav);
                foreach (IPrincipal principal in restrictions.RequiredPrincipals)
                {
                    await PrincipalWriter.WritePrincipalAsync(writer, principal, context.Request, context.Engine);
                }
                await writer.WriteEndElementAsync();

            }

            await writer.WriteEndElementAsync();
        }
    }
}
