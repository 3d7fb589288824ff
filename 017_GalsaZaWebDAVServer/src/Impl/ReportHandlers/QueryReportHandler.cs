using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Extensibility;
using GalsaZa.WebDAV.Server.Impl.Handler.Util;
using GalsaZa.WebDAV.Server.Impl.MethodHandlers;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.ReportHandlers
{
    /// <summary>
    /// Handles <see cref="Methods.Report"/> to <see cref="IItemCollection"/>. 
    /// </summary>
    /// <remarks>
    /// This class iterates thru <see cref="IItemCollection"/> children and
    /// send matching ones by reporting them and its properties within Multi-Status response.
    /// </remarks>
    abstract class QueryReportHandler : ReportHandlerBase
    {
        /// <inheritdoc />
        public override async Task HandleReportAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement reportElement)
        {
            IList<PropertyName> props = PropertyReader.ReadProps(reportElement);

            // A request without a Depth header is treated as depth one, so children are listed by
            // default.
            Depth depth = context.Request.GetDepth(Depth.One);

            MultistatusResponseWriter msWriter = new MultistatusResponseWriter(context.Engine, context);

            // The multi-status root is opened before the depth is checked, so an infinity request
            // fails after output has started.
            await msWriter.StartMultiStatusResponseAsync(false);

            if (depth == Depth.Zero)
            {
                // Depth zero reports only the target item, and that item is not disposed here.
                await WriteElementAsync(msWriter, item, props, context);
            }
            else if (depth == Depth.One)
            {
                // Write response element for each child item.
                int numDisposed = 0;

                IEnumerable<IHierarchyItem> children = null;
                try
                {
                    children = await GetHierarchyItemsAsync(item, props, reportElement);

                    foreach (IHierarchyItem child in children)
                    {
                        await WriteElementAsync(msWriter, child, props, context);
                        // The counter moves before disposal, so if DisposeSafe throws, the cleanup
                        // loop skips the child it was working on.
                        numDisposed++;
                        // Each child is disposed as soon as its response is written, so items are
                        // released one by one rather than held until the end.
                        DavEngineAsync.DisposeSafe(child);
                    }
                }
                catch
                {
                    // Null means GetHierarchyItemsAsync itself failed, so there is nothing yet to
                    // dispose.
                    if (children != null)
                    {
                        // An exception ocurred, dispose all remaining items.
                        IHierarchyItem[] aChildren = children.ToArray();
                        // Starting at numDisposed skips children already released. For example, if
                        // the third child fails, indexes 0 and 1 are skipped and disposal begins
                        // at index 2. This relies on the sequence giving the same order when
                        // enumerated again.
                        for (int i = numDisposed; i < aChildren.Length; i++)
                        {
                            DavEngineAsync.DisposeSafe(aChildren[i]);
                        }
                    }
                    // The original exception is rethrown after cleanup so the caller still sees
                    // the failure.
                    throw;
                }
            }
            else if (depth == Depth.Infinity)
            {
                throw new DavException("Infinity depth is not supported for this type of report.", DavStatus.NOT_IMPLEMENTED);
            }

            await msWriter.EndMultiStatusResponseAsync();
        }

        /// <summary>
        /// Gets <see cref="IHierarchyItem"/> children of <paramref name="item"/>.
        /// </summary>
        /// <param name="item">Folder.</param>
        /// <param name="propNames">List of requested properties.</param>
        /// <param name="reportElement"><see cref="Methods.Report"/> XML body sent by client.</param>
        /// <remarks>You must use <paramref name="propNames"/> to optimize query if possible.</remarks>
        public abstract Task<IEnumerable<IHierarchyItem>> GetHierarchyItemsAsync(IHierarchyItem item, IEnumerable<PropertyName> propNames, XElement reportElement);

        /// <summary>
        /// Reads depth from the 'Depth' header of the request.
        /// </summary>
        /// <param name="request">Request.</param>
        /// <returns>Requested depth, <see cref="Depth.Zero"/> if header is absent.</returns>
        private Depth GetDepth(RequestAsync request)
        {
            string depthHeader = null;
            request.Headers.TryGetValue("Depth", out depthHeader);
            if (depthHeader == null)
            {
                // Unlike the request helper used above, this treats a missing header as depth
                // zero.
                return Depth.Zero;
            }
            else if (depthHeader.Equals("infinity", StringComparison.OrdinalIgnoreCase))
            {
                return Depth.Infinity;
            }
            else if (depthHeader.Equals("0", StringComparison.OrdinalIgnoreCase))
            {
                return Depth.Zero;
            }
            else if (depthHeader.Equals("1", StringComparison.OrdinalIgnoreCase))
            {
                return Depth.One;
            }
            else
            {
                // Any value other than 0, 1 or infinity (case-insensitive) is rejected as a bad
                // request.
                throw new DavException("Invalid 'Depth' header value", DavStatus.BAD_REQUEST);
            }
        }

        /// <summary>
        /// Adds response element to Multi-Status response.
        /// </summary>
        /// <param name="msWriter">Multi-Status response writer.</param>
        /// <param name="item">Adds this item to response.</param>
        /// <param name="props">Item properties to add to response.</param>
        /// <param name="context">WebDAV context.</param>
        private async Task WriteElementAsync(MultistatusResponseWriter msWriter, IHierarchyItem item, IEnumerable<PropertyName> props, ContextAsync<IHierarchyItem> context)
        {
            // Create <response> element.
            await msWriter.Writer.WriteStartElementAsync(null, "response", "DAV:");

            // Write href and status elements.
            await msWriter.WriteItemHrefAsync(item);

            // Write properties.
            await PropertyWriter.WriteProperitesAsync(msWriter, item, new PropertyName[0], props, context.Engine, context, false);

            // Close <response> element.
            await msWriter.Writer.WriteEndElementAsync();
        }
    }
}
