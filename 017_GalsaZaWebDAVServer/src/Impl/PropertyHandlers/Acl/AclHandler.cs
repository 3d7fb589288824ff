/*
 * Writes an ACL-capable item's access control list as a DAV:acl element. The entries are fetched
 * once through GetAclAsync and turned into a list. Each entry then becomes one ace element
 * holding, in order: the principal (wrapped in invert when the entry is inverted), a grant list, a
 * deny list, a protected marker and an inherited href. The grant and deny lists appear only when
 * they are non-empty. Principal output goes through PrincipalWriter, and the inherited href goes
 * through the base class's WriteItemHrefAsync.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Acl
{
    /// <summary>
    /// Represents the "acl" property handler.
    /// </summary>
    [PropertyHandler("acl", "DAV:")]
    class AclHandler : PropertyHandlerBase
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
            var acl = await aclItem.GetAclAsync(new PropertyName[0]);
            // ToList runs the whole sequence before any XML is written, so an error while reading
            // entries leaves the writer untouched.
            var aces = acl.ToList();

            await writer.WriteStartElementAsync(null, "acl", nsDav);
            // foreach casts each element to ReadAce, so an element of any other type throws
            // InvalidCastException here.
            foreach (ReadAce ace in aces)
            {
                await writer.WriteStartElementAsync(null, "ace", nsDav);

                // The invert element encloses the principal element. Its end tag below is guarded
                // by the same test, and the two checks must stay paired or the XML nesting breaks.
                if (ace.IsInvert)
                {
                    await writer.WriteStartElementAsync(null, "invert", nsDav);
                }

                await writer.WriteStartElementAsync(null, "principal", nsDav);
                await PrincipalWriter.WritePrincipalAsync(writer, ace.Principal, context.Request, context.Engine);
                await writer.WriteEndElementAsync();

                if (ace.IsInvert)
                {
                    await writer.WriteEndElementAsync();
                }

                // An entry with no granted privileges gets no grant element at all, not an empty
                // one. Deny is handled the same way below.
                if (ace.GrantPrivileges.Count > 0)
                {
                    await writer.WriteStartElementAsync(null, "grant", nsDav);
                    foreach (Privilege priv in ace.GrantPrivileges)
                    {
                        await writer.WriteStartElementAsync(null, "privilege", nsDav);
                        // Each privilege becomes an empty element named by Privilege.Name in
                        // Privilege.Namespace, inside a DAV:privilege wrapper. For example, Name
                        // "read" with Namespace "DAV:" yields a read element inside privilege.
                        await writer.WriteElementStringAsync(null, priv.Name, priv.Namespace, string.Empty);
                        await writer.WriteEndElementAsync();

                    }
                    await writer.WriteEndElementAsync();
                }

                if (ace.DenyPrivileges.Count > 0)
                {
                    await writer.WriteStartElementAsync(null, "deny", nsDav);
                    foreach (Privilege priv in ace.DenyPrivileges)
                    {
                        await writer.WriteStartElementAsync(null, "privilege", nsDav);
                        await writer.WriteElementStringAsync(null, priv.Name, priv.Namespace, string.Empty);
                        await writer.WriteEndElementAsync();

                    }
                    await writer.WriteEndElementAsync();

                }

                if (ace.IsProtected)
                {
                    await writer.WriteElementStringAsync(null, "protected", nsDav, string.Empty);
                }

                if (ace.InheritedFrom != null)
                {
                    await writer.WriteStartElementAsync(null, "inherited", nsDav);
                    // The engine is cast with as, so the href helper receives null if the engine
                    // is not a DavEngineAsync.
                    await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, ace.InheritedFrom);
                    await writer.WriteEndElementAsync();
                }


                await writer.WriteEndElementAsync(); // end ace

            }
            // Closes the acl element. An empty ACL produces an acl element with no children.
            await writer.WriteEndElementAsync();
        }
    }

}
