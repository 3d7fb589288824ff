namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// Defines how a calendar may be shared.
    /// </summary>
    public enum AppleAllowedSharingMode
    {
        /// <summary>
        /// The calendar can be shared.
        /// </summary>
        CanBeShared = 0,

        /// <summary>
        /// The calendar can be published.
        /// </summary>
        CanBePublished = 1
    }
}
