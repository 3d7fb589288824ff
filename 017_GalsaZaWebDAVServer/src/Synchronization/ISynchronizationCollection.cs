using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Synchronization
{
    /// <summary>
    /// Allows to support server to client synchronization.   
    /// </summary>     
    public interface ISynchronizationCollection : IBind, IItemCollection
    {
        /// <summary>
        /// Gets the changes asynchronously.
        /// </summary>
        /// <param name="propNames">A list of requested properties.</param>
        /// <param name="syncToken">The client provided sync-token.</param>
        /// <param name="deep">true if a collection member must also be included at any depth; otherwise false.</param>
        /// <param name="limit">A return limit.</param>
        /// <returns>The changes.</returns>
        Task<DavChanges> GetChangesAsync(IList<PropertyName> propNames, string syncToken, bool deep, long? limit = null);
    }
}
