using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Acl
{
    /// <summary>
    /// Represents the optional property for accessing the principals group memberships.
    /// </summary>
	[PropertyHandler("group-membership", "DAV:")]
	class GroupMembershipHandler : PropertyHandlerBase
	{
        /// <summary>
        /// Writes this property to the provided XmlWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter instance for writing the property.</param>
        /// <param name="item">The IHierarchyItem instance that the property belongs to.</param>
        /// <param name="context">The ContextAsync instance with the context of the operation</param>
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
		{
			IPrincipal principal = item as IPrincipal;
			// Callers are expected to check AppliesTo first, since the cast yields null for a
			// non-principal item and the call below would then fail.
			IEnumerable<IPrincipal> groups = await principal.GetGroupMembershipAsync();

			// The element is always written, so a principal with no groups still produces an empty
			// group-membership element.
			await writer.WriteStartElementAsync(null, "group-membership", nsDav);
			foreach (IPrincipal group in groups)
			{
				// Each group becomes its own href, and UseFullUris decides whether that href is
				// absolute or relative to the request.
				await UrlUtil.WriteHrefAsync(writer, context.Request, group.Path, context.Engine.UseFullUris);
			}
			await writer.WriteEndElementAsync();
		}

        /// <summary>
        /// Checks whether this property belongs to the specified IHierarchyItem instance.
        /// </summary>
        /// <param name="item">The item to check for.</param>
        /// <returns>True if this property belongs to the item.</returns>
        public override bool AppliesTo(IHierarchyItem item)
		{
			// Only principals carry group memberships, so every other item skips this property.
			return item is IPrincipal;
		}
	}
}
