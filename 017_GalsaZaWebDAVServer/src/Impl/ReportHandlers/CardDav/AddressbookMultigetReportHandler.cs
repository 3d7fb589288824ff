using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.CardDav;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Impl.ReportHandlers.CardDav
{
    /// <summary>
    /// addressbook-multiget report handler.
    /// </summary>
    [ReportHandler("addressbook-multiget", "urn:ietf:params:xml:ns:carddav")]
    internal class AddressbookMultigetReportHandler : MultigetReportHandler
    {
        /// <summary>
        /// Indicates whether this handler is applicable to provided <param name="item" />.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IAddressbookFolder;
        }

        /// <summary>
        /// Get <see cref="IHierarchyItem"/> objects by their path.
        /// </summary>
        /// <param name="item"><see cref="IItemCollection"/> containing passed items.</param>
        /// <param name="pathList">List of item paths.</param>
        /// <param name="propNames">List of properties requested by the client.</param>
        /// <returns>List of items.</returns>
        public override async Task<IEnumerable<IHierarchyItem>> GetHierarchyItemsAsync(IHierarchyItem item, IEnumerable<string> pathList, IEnumerable<PropertyName> propNames)
        {
            // AppliesTo only checks IAddressbookFolder, but the cast to IAddressbookReport throws
            // if the folder does not implement that too.
            IAddressbookFolder addressbookFolder = item as IAddressbookFolder;
            var taskItems = ((IAddressbookReport)addressbookFolder).MultiGetAsync(pathList, propNames);
            // The provider's addressbook items are cast to hierarchy items lazily, so a wrong
            // element type fails only when the result is enumerated.
            return (await taskItems).Cast<IHierarchyItem>();
        }
    }
}
