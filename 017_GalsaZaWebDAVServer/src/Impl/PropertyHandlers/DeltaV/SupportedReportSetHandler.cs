/*
 * Writes DAV:supported-report-set for every item. Each report name the engine returns for the item
 * becomes a supported-report holding a report element, which wraps an empty element named after
 * the report in its own namespace.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    [PropertyHandler("supported-report-set", "DAV:")]
    class SupportedReportSetHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            // ToList reads the engine's whole report list before the outer element opens.
            var reports = (context.Engine as DavEngineAsync).GetReportsForItem(item).ToList();

            await writer.WriteStartElementAsync(null, "supported-report-set", nsDav);
            foreach (PropertyName n in reports)
            {
                await writer.WriteStartElementAsync(null, "supported-report", nsDav);
                await writer.WriteStartElementAsync(null, "report", nsDav);
                // Report names keep their own namespace, as in the live property set, so a CalDAV
                // report stays in the CalDAV namespace.
                await writer.WriteElementStringAsync(null, n.Name, n.Namespace, string.Empty);
                await writer.WriteEndElementAsync();
                await writer.WriteEndElementAsync();
            }
            await writer.WriteEndElementAsync();
        }
    }
}
