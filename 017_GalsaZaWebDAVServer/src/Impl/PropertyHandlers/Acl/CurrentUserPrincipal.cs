/*
 * Writes DAV:current-user-principal. An item that is itself a principal reports itself; any other
 * item is asked for the current user's principal through ICurrentUserPrincipal. A missing or
 * unauthenticated principal is written as an unauthenticated element, and any other principal as
 * an href.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Acl
{
    /// <summary>
    /// Represents the "current-user-principal" property handler.
    /// </summary>
    [PropertyHandler("current-user-principal", "DAV:")]
    class CurrentUserPrincipal : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IPrincipal || item is ICurrentUserPrincipal;
        }

	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            await writer.WriteStartElementAsync(null, PropertyName.CURRENT_USER_PRINCIPAL.Name, nsDav);

            var principal = item as IPrincipal;
            
            // This branch runs only when the item is not a principal. Given AppliesTo, the item is
            // then an ICurrentUserPrincipal.
            if (principal == null)
            {
                ICurrentUserPrincipal aclItem = item as ICurrentUserPrincipal;
                principal = await aclItem.GetCurrentUserPrincipalAsync();
            }
            
            // A null principal and the well-known unauthenticated principal give identical output,
            // so the client cannot tell the two apart.
            if (principal == null || principal.IsWellKnownPrincipal(WellKnownPrincipal.Unauthenticated))
            {
                await writer.WriteElementStringAsync(null, "unauthenticated", nsDav, string.Empty);
            }
            else
            {
                await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, principal);
            }
            
            await writer.WriteEndElementAsync();
        }
    }
}
