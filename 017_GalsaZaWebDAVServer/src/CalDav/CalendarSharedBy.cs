namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// Defines the calendar sharing status.
    /// </summary>
    public enum CalendarSharedBy
    {
        /// <summary>
        /// Not shared.
        /// </summary>
        NotShared = 0,

        /// <summary>
        /// Shared by owner.
        /// </summary>
        SharedByOwner = 1,

        /// <summary>
        ///     Shared.
        /// </summary>
        Shared = 2
    }
}
