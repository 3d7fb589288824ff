/*
 * Writes one principal as WebDAV XML. The well-known principals checked are tested in order, and
 * the first match wins. All, authenticated, unauthenticated and self become empty DAV: elements.
 * Owner and group become an empty element wrapped in DAV:property. Any other principal is written
 * as an href to its Path through UrlUtil, which receives the engine's UseFullUris setting to
 * choose between full URIs and paths.
 */
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Acl;
using System.Threading.Tasks;
using System.Xml;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
    internal class PrincipalWriter
    {
        public static async Task WritePrincipalAsync(XmlWriter w, IPrincipal principal, RequestAsync request, EngineAsync<IHierarchyItem> engine)
        {
            if (principal.IsWellKnownPrincipal(WellKnownPrincipal.All))
            {
                await w.WriteElementStringAsync(null, "all", "DAV:", string.Empty);
            }
            else if (principal.IsWellKnownPrincipal(WellKnownPrincipal.Authenticated))
            {
                await w.WriteElementStringAsync(null, "authenticated", "DAV:", string.Empty);
            }
            else if (principal.IsWellKnownPrincipal(WellKnownPrincipal.Unauthenticated))
            {
                await w.WriteElementStringAsync(null, "unauthenticated", "DAV:", string.Empty);
            }
            else if (principal.IsWellKnownPrincipal(WellKnownPrincipal.Self))
            {
                await w.WriteElementStringAsync(null, "self", "DAV:", string.Empty);
            }
            else if (principal.IsWellKnownPrincipal(WellKnownPrincipal.Owner))
            {
                await w.WriteStartElementAsync(null, "property", "DAV:");
                await w.WriteElementStringAsync(null, "owner", "DAV:", string.Empty);
                await w.WriteEndElementAsync();
            }
            else if (principal.IsWellKnownPrincipal(WellKnownPrincipal.Group))
            {
                await w.WriteStartElementAsync(null, "property", "DAV:");
                await w.WriteElementStringAsync(null, "group", "DAV:", string.Empty);
                await w.WriteEndElementAsync();
            }
            else
            {
                await UrlUtil.WriteHrefAsync(w, request, principal.Path, engine.UseFullUris);
            }
        }
    }
}
