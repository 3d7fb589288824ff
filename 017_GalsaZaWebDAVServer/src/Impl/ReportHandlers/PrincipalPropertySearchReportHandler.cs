/*
 * Handles the DAV:principal-property-search REPORT. Each DAV:property-search element must name
 * exactly one property and hold exactly one DAV:match, and these become the property/value pairs
 * passed to the search. The folders searched are the ACL item's principal collection set when
 * apply-to-principal-collection-set appears once, and otherwise the target itself, which must then
 * be a principal folder. Results from all searched folders are merged and written as a multistatus
 * with the requested properties.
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
    [ReportHandler("principal-property-search", "DAV:")]
    internal class PrincipalPropertySearchReportHandler : ReportHandlerBase
    {
        protected const string nsDav = "DAV:";

        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IAclHierarchyItem || item is IPrincipalFolder;
        }

        public override async Task HandleReportAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement reportElement)
        {
            IEnumerable<XElement> propSearches = reportElement.Descendants(XName.Get("property-search", nsDav));
            List<PropertyValue> propValues = new List<PropertyValue>();
            // If there are no property-search elements, the list stays empty and is still passed
            // to every folder.
            foreach (XElement propSearch in propSearches)
            {
                IList<PropertyName> propNames = PropertyReader.ReadProps(propSearch);
                if (propNames.Count != 1)
                {
                    throw new DavException("There shall be one 'propsearch' element.", DavStatus.BAD_REQUEST);
                }

                IEnumerable<XElement> match = propSearch.Descendants(XName.Get("match", nsDav));

                if (match.Count() != 1)
                {
                    throw new DavException("There shall be one 'match' element", DavStatus.BAD_REQUEST);
                }

                // Value concatenates all text inside the match element, including the text of any
                // nested elements.
                string propValue = match.First().Value;
                propValues.Add(new PropertyValue(propNames[0], propValue));
            }

            IList<PropertyName> props = PropertyReader.ReadProps(reportElement);

            List<IPrincipalFolder> foldersToSearch = new List<IPrincipalFolder>();
            // Exactly one occurrence is required; two such elements are treated the same as none.
            bool applyToCollections = reportElement.Descendants(XName.Get("apply-to-principal-collection-set", nsDav)).Count() == 1;
            if (applyToCollections)
            {
                IAclHierarchyItem aclItem = item as IAclHierarchyItem;
                if (aclItem == null)
                {
                    throw new DavException("This request can be handled only by acl hierarchy items", DavStatus.NOT_IMPLEMENTED);
                }

                foldersToSearch.AddRange(await aclItem.GetPrincipalCollectionSetAsync());
            }
            else
            {
                IPrincipalFolder folder = item as IPrincipalFolder;
                if (folder == null)
                {
                    throw new DavException("This request can be handled by principal folders only", DavStatus.NOT_IMPLEMENTED);
                }
                foldersToSearch.Add(folder);
            }

            // Starts empty so the first Union yields the first folder's results. Union drops
            // duplicates under the principals' default equality, so folders returning {A,B} and
            // {B,C} give {A,B,C}.
            IEnumerable<IPrincipal> result = new IPrincipal[0];
            foreach (IPrincipalFolder folder in foldersToSearch)
            {
                result = result.Union(await folder.FindPrincipalsByPropertyValuesAsync(propValues, props));
            }

            await PropertyWriter.WritePropMultistatusResponseAsync(result.Cast<IHierarchyItem>().ToList(), null, props,
                context.Engine, context);
        }
    }
}
