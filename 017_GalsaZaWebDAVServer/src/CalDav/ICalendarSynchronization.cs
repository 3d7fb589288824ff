using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// With no access modifier this interface is internal, so it cannot be seen outside this
    /// assembly. SyncToken also has a setter.
    /// </summary>
    interface ICalendarSynchronization : ICalendarFolder
    {
        /// <summary>
        /// Gets the DAV:sync-token.
        /// </summary>
        string SyncToken { get; set; }

        /// <summary>
        /// Synchronizes data asynchronously.
        /// </summary>
        /// <param name="syncToken">The client provided sync-token.</param>
        /// <param name="propNames">A list of requested properties.</param>
        /// <returns>Collection of file items.</returns>
        Task<IEnumerable<ICalendarFile>> SynchronizeAsync(string syncToken, IList<PropertyName> propNames);
    }
}
