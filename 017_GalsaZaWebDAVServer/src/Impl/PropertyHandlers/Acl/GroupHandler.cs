/*
 * Reads and sets an ACL item's DAV:group property. WriteAsync fetches the group principal and
 * writes its href. UpdateAsync resolves the submitted URL to an item, requires it to be a
 * principal and stores it. Both methods pass the fetched principal to DisposeSafe in a finally
 * block.
 */
using GalsaZa.WebDAV.Server.Acl;
using System.Xml.Linq;
using GalsaZa.WebDAV.Server.Impl.Util;
using System.Xml;
using System.Threading.Tasks;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Acl
{
    /// <summary>
    /// Represents the "group" property handler.
    /// </summary>
    [PropertyHandler("group", "DAV:")]
    class GroupHandler : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IAclHierarchyItem;
        }

	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            var aclItem = item as IAclHierarchyItem;
            IPrincipal group = null;
            try
            {
                group = await aclItem.GetGroupAsync();
                // The start tag is written inside the try, after the fetch. If GetGroupAsync
                // throws, nothing reaches the writer. A null group produces an empty group
                // element.
                await writer.WriteStartElementAsync(null, "group", nsDav);
                if (group != null)
                {
                    await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, group);
                }
            }
            finally
            {
                // Disposal runs after the href has been written but before the end tag, so the
                // principal is released even if href writing throws.
                DavEngineAsync.DisposeSafe(group);
            }
            await writer.WriteEndElementAsync();
        }

	    /// <inheritdoc />
        public override async Task UpdateAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement value)
        {
            IPrincipal group = null;
            try
            {
                // XElement.Value joins all text inside the element, so the text of a nested href
                // child is taken as the URL. An item that is not a principal becomes null through
                // as and is reported as NOT_FOUND.
                group = await UrlUtil.GetItemByUrlAsync(context, value.Value) as IPrincipal;
                if (group == null)
                {
                    throw new DavException("Group not found.", DavStatus.NOT_FOUND);
                }
                var aclItem = item as IAclHierarchyItem;
                await aclItem.SetGroupAsync(group);
            }
            finally
            {
                DavEngineAsync.DisposeSafe(group);
            }
        }

	    /// <inheritdoc />
        public override bool IsReadonly
        {
            get
            {
                // Returning false makes this property writable, which routes updates to
                // UpdateAsync.
                return false;
            }
        }
    }
}
