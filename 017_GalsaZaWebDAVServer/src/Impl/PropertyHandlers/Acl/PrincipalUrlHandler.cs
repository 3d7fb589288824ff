using System.Threading.Tasks;
using System.Xml;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Impl.Util;


namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Acl
{
    /// <summary>
    /// Represents the <b>principal-URL</b> property that returns the URL of the principal.
    /// </summary>
    [PropertyHandler("principal-URL", "DAV:")]
    class PrincipalUrlHandler : PropertyHandlerBase
    {
        /// <summary>
        /// Checks whether this property belongs to the specified IHierarchyItem instance.
        /// </summary>
        /// <param name="item">The item to check for.</param>
        /// <returns>True if this property belongs to the item.</returns>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IPrincipal || item is ICurrentUserPrincipal;
        }

        /// <summary>
        /// Writes this property to the provided XmlWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter instance for writing the property.</param>
        /// <param name="item">The IHierarchyItem instance that the property belongs to.</param>
        /// <param name="context">The ContextAsync instance with the context of the operation</param>
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IPrincipal principal = null;

            if (item is IPrincipal)
            {
                principal = (IPrincipal)item;
            }
            else if (item is ICurrentUserPrincipal)
            {
                ICurrentUserPrincipal aclItem = item as ICurrentUserPrincipal;
                principal = await aclItem.GetCurrentUserPrincipalAsync();
            }

            await writer.WriteStartElementAsync(null, "principal-URL", nsDav);
            await UrlUtil.WriteHrefAsync(writer, context.Request, principal.Path, context.Engine.UseFullUris);
            await writer.WriteEndElementAsync();
        }
    }
}
