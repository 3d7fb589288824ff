/*
 * Parses the body of an ACL request into access control entries and passes them to the item's
 * SetAclAsync. ProcessRequestAsync checks the If headers, requires an existing IAclHierarchyItem,
 * and then calls getAcesAsync. For each ace, getAcesAsync resolves the principal either from an
 * href URL or through toWellKnown and ResolveWellKnownPrincipalAsync. Every principal looked up
 * goes into the itemsToDispose field, whose entries are passed to DavEngineAsync.DisposeSafe after
 * SetAclAsync returns or throws. OK is set only when no exception escapes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Server;
using GalsaZa.Server.Extensibility;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Extensibility;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.WebDAV.Server.ResumableUpload;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// Represents a handler for the <b>ACL</b> method.
    /// </summary>
    [MethodHandler("ACL")]
    class AclDAVHandler : BaseDavHandler
    {
        /// <summary>
        /// This state is shared between ProcessRequestAsync and getAcesAsync and is replaced on
        /// each request, so getAcesAsync may run only after the list has been created.
        /// </summary>
        private IList<IHierarchyItem> itemsToDispose = null;


        /// <summary>
        /// Checks whether the handler applies to the given item.
        /// </summary>
        /// <param name="item">The item to check for.</param>
        /// <returns>True if the handler applies to the item.</returns>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IAclHierarchyItem;
        }

        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <param name="context">The context for this operation.</param>
        /// <param name="item">The item the request shoudl be applied to.</param>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            // When the conditional headers do not pass, the request ends here without reading the
            // body or changing the ACL.
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            RequireExists(item);

            IAclHierarchyItem aclItem = RequireItemOfType<IAclHierarchyItem>(item);

            // getAcesAsync adds to this list, so it must exist before that call or Add would fail
            // on null.
            itemsToDispose = new List<IHierarchyItem>();
            try
            {
                // All aces are parsed before SetAclAsync runs, so a malformed ace throws before
                // any ACL change is passed to the item.
                await aclItem.SetAclAsync(await getAcesAsync(context, aclItem));
            }
            finally
            {
                // This runs on success and on failure, so principals resolved before a parse error
                // are still handed to DisposeSafe.
                foreach (IHierarchyItem itemDispose in itemsToDispose)
                {
                    DavEngineAsync.DisposeSafe(itemDispose);
                }
            }

            await context.SetStatusAsync(DavStatus.OK);
        }


        /// <summary>
        /// Maps the first child of a principal element by local name only, ignoring its namespace;
        /// for example, &lt;property&gt;&lt;group/&gt;&lt;/property&gt; reaches the second switch
        /// and yields Group.
        /// </summary>
        private WellKnownPrincipal toWellKnown(XElement node)
        {
            switch (node.Name.LocalName)
            {
                case "authenticated":
                    return WellKnownPrincipal.Authenticated;
                case "unauthenticated":
                    return WellKnownPrincipal.Unauthenticated;
                case "all":
                    return WellKnownPrincipal.All;
                case "self":
                    return WellKnownPrincipal.Self;
                case "property":
                    // This guard keeps First() below from throwing on an empty property element
                    // and turns that case into BAD_REQUEST.
                    if (node.Elements().Count() == 0)
                        throw new DavException("There must be either 'group' or 'owner' in 'property' element.", DavStatus.BAD_REQUEST);
                    break;
                default:
                    {
                        throw new DavException("Cannot resolve principal", DavStatus.NOT_FOUND);
                    }
            }

            switch (node.Elements().First().Name.LocalName)
            {
                case "owner":
                    return WellKnownPrincipal.Owner;
                case "group":
                    return WellKnownPrincipal.Group;
                default:
                    throw new DavException("Cannot resolve principal", DavStatus.NOT_FOUND);
            }
        }

        private async Task<IList<WriteAce>> getAcesAsync(ContextAsync<IHierarchyItem> context, IAclHierarchyItem item)
        {
            // Every DAV ace element at any depth in the body is read, in document order.
            XDocument lockRequest = await context.Request.GetXmlContentAsync(context.Engine.Logger);

            List<WriteAce> aces = new List<WriteAce>();

            foreach (XElement aceEl in lockRequest.Descendants(XName.Get("ace", nsDav)))
            {
                WriteAce ace = new WriteAce();

                // Descendants also counts principal elements nested deeper inside the ace, and any
                // count other than one fails the request.
                IEnumerable<XElement> principals = aceEl.Descendants(XName.Get("principal", nsDav));
                if (principals.Count() != 1)
                {
                    throw new DavException("There must be one 'principal' element.", DavStatus.BAD_REQUEST);
                }

                if (principals.First().Elements().Count() == 0)
                {
                    throw new DavException("There must be at least one element inside 'principal'", DavStatus.BAD_REQUEST);
                }

                // Only the first child of principal is inspected, so any further children are
                // ignored.
                if (principals.First().Elements().First().Name.LocalName == "href")
                {
                    string principalHref = principals.First().Elements().First().Value;

                    IPrincipal principal = await UrlUtil.GetItemByUrlAsync(context, principalHref) as IPrincipal;
                    // The principal is recorded before the null check below, so it is in the
                    // disposal list even when the ace then fails.
                    itemsToDispose.Add(principal);

                    ace.Principal = principal;
                }
                else
                {
                    IPrincipal principal = await item.ResolveWellKnownPrincipalAsync(toWellKnown(principals.First().Elements().First()));
                    itemsToDispose.Add(principal);

                    ace.Principal = principal;
                }

                // An href that resolves to nothing or to a non-principal item becomes null through
                // the as cast and fails the whole request.
                if (ace.Principal == null)
                {
                    throw new DavException("Principal not found", DavStatus.FORBIDDEN, SetAclErrorDetails.RecognizedPrincipal);
                }

                IEnumerable<XElement> grantList = aceEl.Descendants(XName.Get("grant", nsDav));
                // Grants are read only when exactly one grant descendant exists; zero or several
                // leave GrantPrivileges empty without an error.
                // <D:privilege><D:read/></D:privilege> yields Privilege("DAV:", "read").
                if (grantList.Count() == 1)
                {
                    IEnumerable<XElement> privileges = grantList.First().Descendants(XName.Get("privilege", nsDav));
                    foreach (XElement priv in privileges)
                    {
                        foreach (XElement node in priv.Elements())
                        {
                            ace.GrantPrivileges.Add(new Privilege(node.Name.NamespaceName, node.Name.LocalName));
                        }
                    }
                }

                IEnumerable<XElement> denyList = aceEl.Descendants(XName.Get("deny", nsDav));
                // Same rule as for grant: only a single deny descendant contributes to
                // DenyPrivileges.
                if (denyList.Count() == 1)
                {
                    IEnumerable<XElement> privileges = denyList.First().Descendants(XName.Get("privilege", nsDav));
                    foreach (XElement priv in privileges)
                    {
                        foreach (XElement node in priv.Elements())
                        {
                            ace.DenyPrivileges.Add(new Privilege(node.Name.NamespaceName, node.Name.LocalName));
                        }
                    }
                }

                aces.Add(ace);
            }

            return aces;
        }
    }
}
