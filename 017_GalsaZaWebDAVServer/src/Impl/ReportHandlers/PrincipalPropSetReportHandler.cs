/*
 * Handles the DAV:acl-principal-prop-set REPORT. It reads the target's ACL with the requested
 * properties and takes the principal of each entry. Duplicates are removed, and the remaining
 * principals are written as a multistatus with the requested properties.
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
    [ReportHandler("acl-principal-prop-set", "DAV:")]
    internal class PrincipalPropSetReportHandler : ReportHandlerBase
    {
        protected const string nsDav = "DAV:";

        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IAclHierarchyItem;
        }

        public override async Task HandleReportAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement reportElement)
        {
            // The cast relies on AppliesTo having admitted only ACL items; any other item would
            // throw here.
            IAclHierarchyItem aclItem = (IAclHierarchyItem)item;

            var props = PropertyReader.ReadProps(reportElement);
            var aces = await aclItem.GetAclAsync(props);

            // We need to filter the duplicates here.
            var distinctPrincipals = aces.Select(a => a.Principal).Distinct(new PrincipalEqualityComparer());

            await PropertyWriter.WritePropMultistatusResponseAsync(distinctPrincipals.Cast<IHierarchyItem>().ToList(), null, props,
                context.Engine, context);
        }

        /// <summary>
        /// Two principals are equal when both are the same well-known principal, and otherwise when
        /// their Path strings are equal. GetHashCode follows the same split, so principals that
        /// compare equal hash alike for Distinct.
        /// </summary>
        private class PrincipalEqualityComparer : IEqualityComparer<IPrincipal>
        {
            public bool Equals(IPrincipal x, IPrincipal y)
            {
                foreach (var p in PredefinedPrincipalValues)
                {
                    if (x.IsWellKnownPrincipal(p) && y.IsWellKnownPrincipal(p))
                        return true;
                }

                return x.Path == y.Path;
            }

            public int GetHashCode(IPrincipal obj)
            {
                foreach (var p in PredefinedPrincipalValues)
                {
                    if (obj.IsWellKnownPrincipal(p)) return p.GetHashCode();
                }

                return obj.Path.GetHashCode();
            }
        }

        /// <summary>
        /// Holds every value of WellKnownPrincipal; both comparer methods check them in declaration
        /// order.
        /// </summary>
        private static WellKnownPrincipal[] PredefinedPrincipalValues = ((WellKnownPrincipal[]) System.Enum.GetValues(typeof(WellKnownPrincipal))).Cast<WellKnownPrincipal>().ToArray();
    }
}
