using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.CalDav;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace GalsaZa.WebDAV.Server.Impl.ReportHandlers.CalDav
{
    /// <summary>
    /// calendar-query report handler.
    /// </summary>
    [ReportHandler("calendar-query", "urn:ietf:params:xml:ns:caldav")]
    internal class CalendarQueryReportHandler : QueryReportHandler
    {
        /// <summary>
        /// Indicates wether this handler is applicable to provided <param name="item" />.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is ICalendarReport;
        }

        /// <summary>
        /// Query items in calendar.
        /// </summary>
        /// <param name="item"><see cref="IHierarchyItem"/> instance.</param>
        /// <param name="propNames">List of properties requested by the client.</param>
        /// <param name="reportElement">
        /// Parsed <see cref="XElement"/> of request body. Use this parameter if calendar supports complex queries.
        /// </param>
        /// <returns>List of items.</returns>
        public override async Task<IEnumerable<IHierarchyItem>> GetHierarchyItemsAsync(
            IHierarchyItem item,
            IEnumerable<PropertyName> propNames,
            XElement reportElement)
        {
            ICalendarReport col = item as ICalendarReport;
            // The whole report body is passed to the provider as raw XML text; a null element
            // gives a null query.
            string rawQuery = reportElement?.ToString();
            var taskItems = col.QueryAsync(rawQuery, propNames);
            // The cast is lazy, so a result element that is not a hierarchy item fails only when
            // the result is enumerated.
            return (await taskItems).Cast<IHierarchyItem>();
        }
    }
}
