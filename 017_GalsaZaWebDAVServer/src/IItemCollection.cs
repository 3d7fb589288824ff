using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using GalsaZa.WebDAV.Server.Paging;

namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// Represents a WebDAV resources that are containers of other resources.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    /// <seealso cref="GalsaZa.Server.ContextAsync{ IT }"/>
	/// <seealso cref="IHierarchyItem"/>
    public interface IItemCollection : IHierarchyItem
    {
        /// <summary>
        /// Gets paged list of child items of this folder using the specified page properties and order properties.
        /// </summary>
        /// <param name="propNames">List of item's properties to get values for when retrieving child items.</param>
        /// <param name="offset">Offset of the first result to return. If null returns results from the beginning.</param>
        /// <param name="nResults">
        /// The maximum number of results to return.
        /// </param>
        /// <param name="orderProps">List of order properties.</param>
        /// <returns>Paged list of child items of this folder.</returns>
        /// <remarks>
        /// <para>This method can throw <see cref="GalsaZa.WebDAV.Server.Paging.PageNotFoundException"/> which results in a 412 (Precondition Failed) 
        /// response. 
        /// This is can happen when etag or page token no longer matches.</para>
        /// </remarks>
        Task<PageResults> GetChildrenAsync(IList<PropertyName> propNames, long? offset, long? nResults, IList<OrderProperty> orderProps);
    }
}
