/*
 * Emits an always-empty DAV:alternate-URI-set element for items that support ACLs.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Acl
{
    /// <summary>
    /// Represents the "alternate-URI-set" property handler.
    /// </summary>
    [PropertyHandler("alternate-URI-set", "DAV:")]
    class AlternateUriSetHandler : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IAclHierarchyItem; 
        }

	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            // Neither the item nor the context is read, so every applicable item gets the same
            // empty element.
            await writer.WriteStartElementAsync(null, "alternate-URI-set", nsDav);
            await writer.WriteEndElementAsync();
        }
    }
}
