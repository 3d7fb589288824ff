namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2657
{
    /// <summary>
    /// Automatic versioning mode.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// No automatic versioning.
        /// </summary>
        NoAutoVersioning = 0,

        /// <summary>
        /// Checkout when IOSession is closed, or at first modification. Checkin when IOSession is closed, or at first save after read operation.
        /// </summary>
        CheckOutCheckIn = 1,

        /// <summary>
        /// Same as CheckOutCheckIn, but checkin only if there are no locks on the item.
        /// </summary>
        CheckOutUnlockedCheckIn = 2,

        /// <summary>
        /// Checkout at first access (read/write).
        /// </summary>
        CheckOut = 3,

        /// <summary>
        /// Checkout when file is locked (checkout will automatically occur at first Lock call).
        /// </summary>
        LockedCheckOut = 4,
    }
}
