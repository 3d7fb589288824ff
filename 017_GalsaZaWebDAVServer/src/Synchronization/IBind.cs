namespace GalsaZa.WebDAV.Server.Synchronization
{
    /// <summary>
    /// Item identified by id in the storage.
    /// </summary>
    public interface IBind
    {
        /// <summary>
        /// Returns id of this file in the database. This id can be then used to locate the file.
        /// </summary>
        string Id
        {
            // A string, so any storage key form fits. It must stay stable to locate the file
            // again.
            get;
        }


        /// <summary>
        /// Returns id of the file's parent folder in the database         
        /// </summary>
        string ParentId
        {
            get;
        }
    }
}
