using System.Collections.Generic;

namespace GalsaZa.WebDAV.Server.Synchronization
{
    /// <summary>
    /// Provides access to a collection of changed items.
    /// </summary>
    public class DavChanges : List<IChangedItem>
    {
        /// <summary>
        /// Token identifying end of history.
        /// Save this value and pass it to the next GetChanges or GetChangesAsync request to get subsequent changes only.
        /// </summary>
        public string NewSyncToken { get; set; }

        /// <summary>
        /// True if there are more changes.
        /// </summary>
        public bool MoreResults { get; set; }
    }
}
