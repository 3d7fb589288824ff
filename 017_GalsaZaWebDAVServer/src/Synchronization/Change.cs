namespace GalsaZa.WebDAV.Server.Synchronization
{
    /// <summary>
    /// Changed item change type.
    /// </summary>
    public enum Change
    {
        /// <summary>
        /// The item has been changed.
        /// </summary>
        Changed,
        /// <summary>
        /// The item has been deleted.
        /// </summary>
        Deleted     
    }
}
