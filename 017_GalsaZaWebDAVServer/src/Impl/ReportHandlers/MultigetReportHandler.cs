/*
 * Answers a multiget-style REPORT by collecting every DAV:href in the request body and mapping
 * each one to a server path. It then asks a subclass for the matching items and writes a single
 * multistatus response. Found items are written first, each with its requested properties, and
 * each is disposed right after it is written. A second pass adds a 404 entry for each href whose
 * item came back null. Subclasses supply only the lookup, in GetHierarchyItemsAsync.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Handler.Util;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.ReportHandlers
{
    internal abstract class MultigetReportHandler : ReportHandlerBase
    {
        /// <summary>
        /// The not-found pass below pairs results with hrefs by position, so an implementation
        /// needs to return one entry per path, in path order, with null where no item exists.
        /// </summary>
        public abstract Task<IEnumerable<IHierarchyItem>> GetHierarchyItemsAsync(IHierarchyItem item, IEnumerable<string> pathList, IEnumerable<PropertyName> propNames);

        public override async Task HandleReportAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement reportElement)
        {
            MultistatusResponseWriter msWriter = new MultistatusResponseWriter(context.Engine, context);

            IList<PropertyName> props = PropertyReader.ReadProps(reportElement);

            // hrefList keeps the raw href text, so not-found entries echo what the client sent;
            // pathList holds the resolved paths used for the lookup.
            IList<string> pathList = new List<string>();
            IList<string> hrefList = new List<string>();
            foreach (XElement href in reportElement.Descendants(XName.Get("href", "DAV:")))
            {
                hrefList.Add(href.Value);
                string path = UrlUtil.GetPathByUrl(context, href.Value);

                pathList.Add(path);
            }

            // Counts items disposed inside the loop. On failure, the catch block disposes the
            // array entries from this index onward and then rethrows.
            int numDisposed = 0;
            IEnumerable<IHierarchyItem> items = null;
            try
            {
                items = await GetHierarchyItemsAsync(item, pathList, props);
                await msWriter.StartMultiStatusResponseAsync(false);

                 foreach (IHierarchyItem hierarchyItem in items)
                {
                    if (hierarchyItem == null)
                    {
                        // Item not found.
                        continue;
                    }

                    // Each found item becomes its own DAV:response element holding its href and
                    // properties.
                    await msWriter.Writer.WriteStartElementAsync(null, "response", "DAV:");

                    await msWriter.WriteItemHrefAsync(hierarchyItem);

                    await PropertyWriter.WriteProperitesAsync(msWriter, hierarchyItem, new PropertyName[0], props, context.Engine, context, false);

                    numDisposed++;
                    DavEngineAsync.DisposeSafe(hierarchyItem);

                    await msWriter.Writer.WriteEndElementAsync();
                }
            }
            catch
            {
                if (items != null)
                {
                    IHierarchyItem[] aItems = items.ToArray();
                    for (int i = numDisposed; i < aItems.Length; ++i)
                    {
                        DavEngineAsync.DisposeSafe(aItems[i]);
                    }
                }
                throw;
            }

            // j is the shared position in items and in hrefList. For example, a null at position 2
            // produces a response with hrefList[2] and the 404 status line. The Count guard skips
            // nulls that lie beyond the end of the href list.
            int j = 0;
            foreach (IHierarchyItem hierarchyItem in items)
            {
                if (hierarchyItem == null && hrefList.Count() > j)
                {
                    // Item not found.
                    string notFoundHref = hrefList[j];
                    await msWriter.Writer.WriteStartElementAsync(null, "response", "DAV:");
                    await msWriter.Writer.WriteElementStringAsync(null, "href", "DAV:", notFoundHref);
                    await msWriter.Writer.WriteElementStringAsync(null, "status", "DAV:", DavStatus.NOT_FOUND.HttpString);
                    await msWriter.Writer.WriteEndElementAsync();
                }
                j++;
            }
            await msWriter.EndMultiStatusResponseAsync();
        }
    }
}
