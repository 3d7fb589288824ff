namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// Represents the access levels of the user with whom the calendar is shared.
    /// </summary>
    public enum SharingInviteAccess
    {
        /// <summary>
        /// The user with whom the calendar is shared has read-only access.
        /// </summary>
        Read,
        /// <summary>
        /// The user with whom the calendar is shared has read-write access.
        /// </summary>
        ReadWrite
    }
}
