using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.CalDav;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Impl.ReportHandlers.CalDav
{
    /// <summary>
    /// calendar-multiget report handler.
    /// </summary>
    [ReportHandler("calendar-multiget", "urn:ietf:params:xml:ns:caldav")]
    internal class CalendarMultigetReportHandler : MultigetReportHandler
    {
        /// <summary>
        /// Indicates wether this handler is applicable to provided <param name="item" />.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is ICalendarReport;
        }

        /// <summary>
        /// Get <see cref="IHierarchyItem"/> objects by their path.
        /// </summary>
        /// <param name="item"><see cref="IItemCollection"/> containing passed items</param>
        /// <param name="pathList">List of item paths.</param>
        /// <param name="propNames">List of properties requested by the client.</param>
        /// <returns>List of items.</returns>
        public override async Task<IEnumerable<IHierarchyItem>> GetHierarchyItemsAsync(IHierarchyItem item, IEnumerable<string> pathList, IEnumerable<PropertyName> propNames)
        {
            // AppliesTo guarantees ICalendarReport, so this cast is never null here.
            ICalendarReport calendarMultigetFolder = item as ICalendarReport;
            var taskItems = calendarMultigetFolder.MultiGetAsync(pathList, propNames);
            // The provider's calendar items are cast to hierarchy items lazily; a wrong element
            // type fails only when the result is enumerated.
            return (await taskItems).Cast<IHierarchyItem>();
        }
    }
}
