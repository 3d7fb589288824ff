using System.Collections.Generic;

namespace GalsaZa.WebDAV.Server.Paging
{
    /// <summary>
    /// Class encapsulates folder enumeration results.
    /// </summary>
    public class PageResults
    {
        /// <summary>
        /// Gets or sets the page of the enumerated items.
        /// </summary>
        public IEnumerable<IHierarchyItem> Page { get; set; }

        /// <summary>
        /// Gets or sets the total number of items in target folder.
        /// </summary>
        /// <remarks>
        /// We recommend to return the total number of items only for the first page request (when <see cref="Paging.PageSize.@Offset" /> = 1).
        /// Total items is needed to display navigation links on the user-interface.
        /// May be null. 
        /// </remarks>
        public long? TotalItems { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageResults"/> class.
        /// </summary>
        /// <param name="page">The page of the enumerated items.</param>
        /// <remarks>
        /// Total items remains null in the constructed instance.
        /// </remarks>
        public PageResults(IEnumerable<IHierarchyItem> page)
        {
            // TotalItems stays null, so clients get no total count and cannot build navigation
            // from it.
            Page = page;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageResults"/> class.
        /// </summary>
        /// <param name="page">The page of the enumerated items.</param>
        /// <param name="totalItems">The total number of items in target folder. May be null.</param>
        public PageResults(IEnumerable<IHierarchyItem> page, long? totalItems)
        {
            // The page is stored as given and not enumerated or counted here, so TotalItems need
            // not match the number of items in it.
            Page = page;
            // A null total is allowed; per the remarks, it is worth supplying mainly for the first
            // page.
            TotalItems = totalItems;
        }
    }
}
