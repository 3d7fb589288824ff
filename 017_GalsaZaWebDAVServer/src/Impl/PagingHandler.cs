using GalsaZa.WebDAV.Server.Extensibility;
using GalsaZa.WebDAV.Server.Impl.OptionsHandlers;

#pragma warning disable 1591

namespace GalsaZa.WebDAV.Server.Impl
{
    /// <summary>
    /// Informs client that server supports paging-related properties.
    /// </summary>
    [OptionsHandlerAttribute("paging")]
    internal class PagingHandler : IOptionsHandler
    {
        /// <summary>
        /// Indicates the handler should set custom headers for this item. 
        /// </summary>
        /// <param name="item">Item on which OPTIONS method is called.</param>
        /// <returns>True if item derives from the <see cref="IItemCollection"/> interface.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            // Only collections are reported for the "paging" option; files and other items get
            // nothing from this handler.
            return item is IItemCollection ? true : false;
        }
    }
}
