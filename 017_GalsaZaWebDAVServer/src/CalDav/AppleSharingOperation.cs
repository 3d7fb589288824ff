namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// Defines a calendar sharing operation.
    /// </summary>
    public enum AppleSharingOperation
    {
        /// <summary>
        /// Share with read access.
        /// </summary>
        Read = 0,

        /// <summary>
        /// Share with read and write access.
        /// </summary>
        ReadWrite = 1,

        /// <summary>
        /// Withdraw sharing.
        /// </summary>
        Withdraw = 2
    }
}
