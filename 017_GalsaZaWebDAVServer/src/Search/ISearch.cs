using GalsaZa.WebDAV.Server.Paging;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Search
{
    /// <summary>
    /// Interface responsible for searching.
    /// </summary>
    public interface ISearch : IItemCollection
    {
        /// <summary>
        /// Returns list of items that satisfy the search criteria.
        /// </summary>
        /// <param name="searchString">Search string.</param>
        /// <param name="options">The order in which to return the results and whether to perform the search recursively.</param>
        /// <param name="propNames">List of properties to be searched and returned.</param>
        /// <param name="offset">The offset, at which the result set should begin.</param>
        /// <param name="nResults">The maximum number of matches to return.</param>
        /// <returns>List of items.</returns>
        Task<PageResults> SearchAsync(string searchString, SearchOptions options, List<PropertyName> propNames, long? offset, long? nResults);
    }
}
