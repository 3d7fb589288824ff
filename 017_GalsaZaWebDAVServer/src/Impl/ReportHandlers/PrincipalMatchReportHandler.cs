/*
 * Handles the DAV:principal-match REPORT. If the body contains a DAV:self element, the target must
 * be a principal folder, and the result is the principals that folder reports as matching.
 * Otherwise the target must be an ACL item, and the body must hold exactly one
 * DAV:principal-property naming DAV:owner or DAV:group, which selects the MatchBy mode. The chosen
 * items are written as a multistatus with the requested properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.ReportHandlers
{
    [ReportHandler("principal-match", "DAV:")]
    internal class PrincipalMatchReportHandler : ReportHandlerBase
    {
        protected const string nsDav = "DAV:";

        /// <summary>
        /// Both kinds are admitted because the self form needs a principal folder and the property
        /// form needs an ACL item. HandleReportAsync still checks which kind it actually got.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IPrincipalFolder || item is IAclHierarchyItem;
        }

        public override async Task HandleReportAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement reportElement)
        {
            IList<PropertyName> props = PropertyReader.ReadProps(reportElement);
            IList<IHierarchyItem> result;

            // Descendants searches at any depth, so a self element is detected even when it is
            // nested inside other elements.
            if (reportElement.Descendants(XName.Get("self", nsDav)).Count() > 0)
            {
                if (item is IPrincipalFolder aclItem)
                {
                    result = (await aclItem.GetMatchingPrincipalsAsync(props)).Cast<IHierarchyItem>().ToList();
                }
                else
                {
                    throw new DavException("This report is allowed only for principal folders.", DavStatus.NOT_ALLOWED);
                }
            }
            else
            {
                if (item is IAclHierarchyItem aclItem)
                {
                    IEnumerable<XElement> principalProperty = reportElement.Descendants(XName.Get("principal-property", nsDav));
                    // Zero principal-property elements and several of them both end in 400 Bad
                    // Request.
                    if (principalProperty.Count() != 1)
                    {
                        throw new DavException("There shall be only one principal-property element", DavStatus.BAD_REQUEST);
                    }

                    XElement prop = principalProperty.First();
                    // Owner is tested before group, so a principal-property holding one of each
                    // matches by owner. Each test needs exactly one such element; any other
                    // content, including neither, ends in 403 Forbidden.
                    if (prop.Descendants(XName.Get("owner", nsDav)).Count() == 1)
                        result = (await aclItem.GetItemsByPropertyAsync(MatchBy.Owner, props)).Cast<IHierarchyItem>().ToList();
                    else if (prop.Descendants(XName.Get("group", nsDav)).Count() == 1)
                        result = (await aclItem.GetItemsByPropertyAsync(MatchBy.Group, props)).Cast<IHierarchyItem>().ToList();
                    else
                    {
                        throw new DavException("This property is not supported", DavStatus.FORBIDDEN);
                    }
                }
                else
                {
                    throw new DavException("This report is allowed only for acl items.", DavStatus.NOT_ALLOWED);
                }
            }

            // Write multistatus response. We do not use multiget stream context here.
            await PropertyWriter.WritePropMultistatusResponseAsync(result, null, props,
                context.Engine, context);
        }
    }
}
