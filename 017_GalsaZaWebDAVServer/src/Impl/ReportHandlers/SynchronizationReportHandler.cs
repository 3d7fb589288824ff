/*
 * Answers the sync-collection REPORT by asking an ISynchronizationCollection for the changes made
 * since a client's sync token and streaming them as a multistatus body. HandleReportAsync parses
 * the requested props, token, level and optional result limit from the report XML. It then writes,
 * in this order, one response per changed or deleted member, an optional 507 truncation response
 * for the collection itself, and the new sync token. Each changed item is disposed right after it
 * is written, and numDisposed lets the failure path dispose only the remaining ones. The three
 * private writers each emit a complete response element into the shared MultistatusResponseWriter.
 */
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Handler.Util;
using GalsaZa.WebDAV.Server.Impl.MethodHandlers;
using GalsaZa.WebDAV.Server.Impl.Multistatus;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.WebDAV.Server.Synchronization;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace GalsaZa.WebDAV.Server.Impl.ReportHandlers
{
    /// <summary>
    /// sync-collection report handler.
    /// </summary>
    [ReportHandler("sync-collection", "DAV:")]
    internal class SynchronizationReportHandler : ReportHandlerBase
    {
        /// <summary>
        /// Indicates wether this handler is applicable to provided <param name="item" />.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            // The `is` test is false for null, so only collections that can report changes get
            // this report.
            return item is ISynchronizationCollection;
        }

        /// <summary>
        /// Handles report command
        /// <para>Providers needs to return path, propstats for all item children together with the token</para>
        /// </summary>
        /// <param name="context">Current HTTP context.</param>
        /// <param name="item">Collection to report changes for.</param>
        /// <param name="reportElement">Report element.</param>
        public override async Task HandleReportAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement reportElement)
        {
            // read Depth header (a missing header means "0", RFC 3253 3.6)
            Depth depth = context.Request.GetDepth(Depth.Zero);

            // The multistatus body is opened before the Depth check, so a non-zero depth throws
            // after the response has started.
            var msWriter = new MultistatusResponseWriter(context.Engine, context);
            await msWriter.StartMultiStatusResponseAsync(false);
            // get nresults
            if (depth == Depth.Zero)
            {
                // Stays null when the request has no limit element, so GetChangesAsync receives no
                // result cap.
                long? nResults = null;
                IList<PropertyName> props = PropertyReader.ReadProps(reportElement);

                // get token
                string syncToken = reportElement.Descendants(XName.Get("sync-token", "DAV:")).First().Value;
                // First() throws when sync-token or sync-level is missing, so both elements are
                // required.
                string syncLevel = reportElement.Descendants(XName.Get("sync-level", "DAV:")).First().Value;
                // The limit element is optional, but when present it must contain an nresults
                // element that parses as a long, or First() or long.Parse throws.
                XElement limitProps = reportElement.Descendants(XName.Get("limit", "DAV:")).FirstOrDefault();
                if (limitProps != null)
                    nResults = long.Parse(limitProps.Descendants(XName.Get("nresults", "DAV:")).First().Value);

                int numDisposed = 0;
                DavChanges changes = null;

                try
                {
                    // Only the exact value "infinite" asks for deep changes; "1" or any other
                    // level passes false.
                    changes = await (item as ISynchronizationCollection).GetChangesAsync(props, syncToken, syncLevel == "infinite", nResults);

                    // write responses
                    foreach (IChangedItem child in changes)
                    {
                        // Any change type other than Changed is written as a deletion.
                        if (child.ChangeType == Change.Changed)
                        {
                            await WriteChangedElementAsync(msWriter, child, props, context);
                        }
                        else
                        {
                            await WriteDeletedElementAsync(msWriter, child, props, context);
                        }
                        // Example: with five changes and a failure while writing the third,
                        // numDisposed is 2, so the catch block disposes indices 2 through 4.
                        numDisposed++;
                        DavEngineAsync.DisposeSafe(child);
                    }

                    // MoreResults means the limit cut the list short, and the collection's own
                    // href then gets a 507 response.
                    if (changes.MoreResults)
                        await WriteTruncationElementAsync(msWriter, item);

                    // The new token follows all response elements, and the client passes it back
                    // as sync-token on its next request.
                    await msWriter.Writer.WriteElementStringAsync(null, "sync-token", "DAV:", changes.NewSyncToken);

                }
                catch 
                {
                    // Make sure that all items are disposed
                    if (changes != null)
                    {
                        // Enumerates changes again; items at indices below numDisposed were
                        // already disposed in the loop.
                        IHierarchyItem[] aChildren = changes.ToArray();
                        for(int i = numDisposed; i < aChildren.Length; i++)
                        {
                            DavEngineAsync.DisposeSafe(aChildren[i]);
                        }
                    }

                    // Rethrows the original exception once the remaining items are disposed.
                    throw;
                }
            }
            else
            {
                throw new DavException($"This report is only defined when the Depth header has value \"0\"", DavStatus.BAD_REQUEST);
            }
            // Reached only on the depth-zero success path, where it closes the multistatus element
            // opened at the start.
            await msWriter.EndMultiStatusResponseAsync();

        }

        private async Task WriteDeletedElementAsync(MultistatusResponseWriter msWriter, IHierarchyItem item, IEnumerable<PropertyName> props, ContextAsync<IHierarchyItem> context)
        {
            // Deleted members are reported with 404 Not Found.
            ItemResponse ir = new ItemResponse(item.Path, DavStatus.NOT_FOUND, null, null);
            // For a deleted member, only requested properties whose local name is resource-id or
            // resourcetype are written, and their namespace is not compared.
            await msWriter.StartResponseAsync(ir.ItemPath);
            // find propstat status
            await PropertyWriter.WriteProperitesAsync(msWriter, item, new PropertyName[0], props.Where(p => p.Name.Equals("resource-id", StringComparison.InvariantCulture) || p.Name.Equals("resourcetype", StringComparison.InvariantCulture)), context.Engine, context, false);

            // The status element follows the properties inside the same response element.
            await msWriter.Writer.WriteElementStringAsync(null, "status", "DAV:", ir.Code.HttpString);
            if (!String.IsNullOrEmpty(ir.ResponseDescription))
                await msWriter.Writer.WriteElementStringAsync(null, "responsedescription", "DAV:", ir.ResponseDescription);
            await msWriter.EndResponseAsync();
        }

        private async Task WriteChangedElementAsync(MultistatusResponseWriter msWriter, IHierarchyItem item, IEnumerable<PropertyName> props, ContextAsync<IHierarchyItem> context)
        {
            // Unlike a deletion, a changed member gets no response-level status element, only its
            // href and properties.
            await msWriter.Writer.WriteStartElementAsync(null, "response", "DAV:");
            await msWriter.WriteItemHrefAsync(item);
            await PropertyWriter.WriteProperitesAsync(msWriter, item, new PropertyName[0], props, context.Engine, context, false);
            await msWriter.Writer.WriteEndElementAsync(); //response
        }

        private async Task WriteTruncationElementAsync(MultistatusResponseWriter msWriter, IHierarchyItem item)
        {
            await msWriter.Writer.WriteStartElementAsync(null, "response", "DAV:");
            await msWriter.WriteItemHrefAsync(item);
            // The number-of-matches-within-limits error element tells the client that its limit
            // truncated the result set.
            await msWriter.Writer.WriteElementStringAsync(null, "status", "DAV:", "HTTP/1.1 507 Insufficient Storage");
            await msWriter.Writer.WriteStartElementAsync("d", "error", "DAV:");
            await msWriter.Writer.WriteElementStringAsync(null, "number-of-matches-within-limits", "DAV:", String.Empty);
            await msWriter.Writer.WriteEndElementAsync(); // error
            await msWriter.Writer.WriteEndElementAsync(); //response
        }
    }
}
