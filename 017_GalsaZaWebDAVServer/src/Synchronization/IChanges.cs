using GalsaZa.WebDAV.Server;
using System;
using System.Collections.Generic;

namespace GalsaZa.WebDAV.Server.Synchronization
{
    /// <summary>
    /// This interface represents a list of all changes that happened since a given state (token).
    /// </summary>
    public interface IChanges : IList<IChangedItem>
    {
        /// <summary>
        /// Get the new sync-token/delta-token/change-number/state indicating the state of the current session folder.
        /// </summary>
        string NewSyncToken { get; set; }

        /// <summary>
        /// Indicates that the client needs to perform another synchronization to await all outstanding changes.
        /// </summary>
        bool MoreResults { get; set; }
    }
}
