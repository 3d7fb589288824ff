namespace GalsaZa.WebDAV.Server.Class2
{
    /// <summary>
    /// Specifies WebDAV resource lock level.
    /// </summary>
    public enum LockLevel
    {
        /// <summary>
        /// Shared lock.
        /// </summary>
        Shared,
        /// <summary>
        /// An exclusive lock.
        /// </summary>
        Exclusive
    }
}
