namespace GalsaZa.WebDAV.Server.DeltaV
{
    /// <summary>
    /// Auto-versioning mode of a versionable item.
    /// </summary>
    public enum AutoVersion
    {
        /// <summary>
        /// Auto-versioning is disabled.
        /// </summary>
        NoAutoVersioning = 0,

        /// <summary>
        /// The item is checked out and checked in automatically on each update.
        /// </summary>
        CheckOutCheckIn = 1,

        /// <summary>
        /// The item is checked out automatically and checked in when it is not locked.
        /// </summary>
        CheckOutUnlockedCheckIn = 2,

        /// <summary>
        /// The item is checked out automatically and stays checked out.
        /// </summary>
        CheckOut = 3,

        /// <summary>
        /// The item is checked out automatically only if it is locked.
        /// </summary>
        LockedCheckOut = 4
    }
}
