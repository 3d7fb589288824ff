/*
 * Reads and replaces the members of a principal group. WriteAsync writes one href per member,
 * built from the member's Path. UpdateAsync resolves every DAV:href in the submitted value,
 * requires each to be a principal, then hands the complete list to SetGroupMembersAsync. Every
 * item resolved during an update is disposed afterwards, whether or not the update succeeded.
 */
using GalsaZa.WebDAV.Server.Acl;
using System.Collections.Generic;
using System.Xml.Linq;
using GalsaZa.WebDAV.Server.Impl.Util;
using System.Xml;
using System.Threading.Tasks;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Acl
{
    /// <summary>
    /// Represents the "group-member-set" property handler.
    /// </summary>
    [PropertyHandler("group-member-set", "DAV:")]
    class GroupMemberSetHandler : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IPrincipal principal = item as IPrincipal;
            // The as cast relies on AppliesTo having limited this handler to IPrincipal; otherwise
            // the call would throw.
            IEnumerable<IPrincipal> groupMembers = await principal.GetGroupMembersAsync();
            await writer.WriteStartElementAsync(null, "group-member-set", nsDav);
            foreach (IPrincipal member in groupMembers)
            {
                // Each href comes from the member's Path together with the request and the
                // engine's UseFullUris setting.
                await UrlUtil.WriteHrefAsync(writer, context.Request, member.Path, context.Engine.UseFullUris);
            }
            await writer.WriteEndElementAsync();
        }

	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IPrincipal;
        }

	    /// <inheritdoc />
        public override async Task UpdateAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement value)
        {
            IList<IHierarchyItem> itemsToDispose = new List<IHierarchyItem>();
            try
            {
                IList<IPrincipal> members = new List<IPrincipal>();
                // Descendants finds href elements at any depth, in document order. With no hrefs
                // the list stays empty, and the group is set to no members.
                foreach (XElement href in value.Descendants(XName.Get("href", nsDav)))
                {
                    var principalItem = await UrlUtil.GetItemByUrlAsync(context, href.Value);
                    // The item is recorded before the type check so that a rejected item is still
                    // disposed. An unresolved URL returning null also fails the check.
                    itemsToDispose.Add(principalItem);
                    if (!(principalItem is IPrincipal))
                        throw new DavException("The url doesn't resolve to a principal", DavStatus.PRECONDITION_FAILED);
                    members.Add((IPrincipal)principalItem);
                }
                IPrincipal principal = item as IPrincipal;
                // Members are replaced only after every href has resolved, so any bad URL throws
                // before anything changes. Duplicate hrefs are passed twice.
                await principal.SetGroupMembersAsync(members);
            }
            finally
            {
                foreach (var itemDispose in itemsToDispose)
                {
                    DavEngineAsync.DisposeSafe(itemDispose);
                }
            }
        }

	    /// <inheritdoc />
        public override bool IsReadonly
        {
            get
            {
                // Returning false makes the member set writable through UpdateAsync.
                return false;
            }
        }
    }
}
