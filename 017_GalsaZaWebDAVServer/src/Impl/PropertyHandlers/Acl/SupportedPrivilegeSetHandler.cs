using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Acl;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Acl
{
    /// <summary>
    /// Represents the <b>supported-privilege-set</b> property that returns the privileges supported by the resource.
    /// </summary>
    [PropertyHandler("supported-privilege-set", "DAV:")]
    class SupportedPrivilegeSetHandler : PropertyHandlerBase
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
        /// Writes one supported-privilege element and recurses into aggregated privileges, so the
        /// nesting in the XML mirrors the privilege tree. A cycle in AggregatedPrivileges would
        /// recurse without end.
        /// </summary>
        private async Task WriteSupportedPrivilegeAsync(XmlWriter writer, SupportedPrivilege priv)
        {
            await writer.WriteStartElementAsync(null, "supported-privilege", nsDav);
            await writer.WriteStartElementAsync(null, "privilege", nsDav);
            // The privilege is written as an empty element whose name and namespace come from the
            // privilege itself, so custom namespaces are kept.
            await writer.WriteElementStringAsync(null, priv.Privilege.Name, priv.Privilege.Namespace, string.Empty);
            await writer.WriteEndElementAsync(); // End: privilege	    

            if (priv.IsAbstract)
            {
                // The abstract marker is an empty element, and it is present only for abstract
                // privileges.
                await writer.WriteElementStringAsync(null, "abstract", nsDav, string.Empty);
            }

            await writer.WriteStartElementAsync(null, "description", nsDav);
            // The attribute uses the xml prefix for the language tag; DescriptionLanguage supplies
            // its value.
            await writer.WriteAttributeStringAsync("xml", "lang", null, priv.DescriptionLanguage);
            await writer.WriteStringAsync(priv.Description);
            await writer.WriteEndElementAsync(); // End: description

            // Children go after the description and inside the parent's supported-privilege
            // element.
            foreach (var p in priv.AggregatedPrivileges)
            {
                await WriteSupportedPrivilegeAsync(writer, p);
            }

            await writer.WriteEndElementAsync(); // End: supported-privilege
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

            // The set is materialized before the start element is written.
            List<SupportedPrivilege> supportedPrivilegeSet = (await aclItem.GetSupportedPrivilegeSetAsync()).ToList();

            await writer.WriteStartElementAsync(null, "supported-privilege-set", nsDav);
            foreach (SupportedPrivilege priv in supportedPrivilegeSet)
            {
                await WriteSupportedPrivilegeAsync(writer, priv);
            }
            await writer.WriteEndElementAsync();
        }
    }
}
