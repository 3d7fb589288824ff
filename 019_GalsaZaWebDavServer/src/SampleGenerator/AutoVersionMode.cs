namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// Auto-versioning mode a sample can support.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// No auto-versioning.
        /// </summary>
        NoAutoVersioning,

        /// <summary>
        /// Check-out, then check-in.
        /// </summary>
        CheckOutCheckIn,

        /// <summary>
        /// Check-out, then check-in when unlocked.
        /// </summary>
        CheckOutUnlockedCheckIn,

        /// <summary>
        /// Check-out only.
        /// </summary>
        CheckOut,

        /// <summary>
        /// Check-out when locked.
        /// </summary>
        LockedCheckOut,
    }
}
