/*
 * Handles REPORT requests by checking If headers, calling RequireExists on the target, reading the
 * XML body and asking the engine for a report handler keyed by the root element's namespace and
 * local name. The chosen handler writes the whole response itself. If no handler is registered for
 * that element, or the one found does not apply to this item, the request fails with NOT_ALLOWED.
 */
using System;
using System.Threading.Tasks;

using System.Xml.Linq;

using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Extensibility;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// REPORT method handler. Shows if this report is supported.
    /// </summary>
    [MethodHandler("REPORT")]
    internal class ReportDavHandler : BaseDavHandler
    {
        /// <summary>
        /// Handlers applies to all items.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        /// <summary>
        /// Handles REPORT method.
        /// </summary>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
                return;

            RequireExists(item);

            // Reading the request
            XDocument xmlcontent = await context.Request.GetXmlContentAsync(context.Engine.Logger);
            XElement reportElement = xmlcontent.Root;

            // The lookup uses both namespace and local name, so a root element with the same local
            // name in another namespace resolves to a different handler or to none.
            IReportHandler handler = ((DavEngineAsync)context.Engine).GetReportHandler(reportElement.Name.NamespaceName, reportElement.Name.LocalName);

            if (handler == null || !handler.AppliesTo(item))
                throw new DavException("The report is not supported.", DavStatus.NOT_ALLOWED);

            // Creating response
            await handler.HandleReportAsync(context, item, reportElement);
        }
    }
}
