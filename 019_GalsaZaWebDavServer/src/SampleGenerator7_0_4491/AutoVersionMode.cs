namespace GalsaZa.WebDav.Server.SampleGenerator7_0_4491
{

    /// <summary>
    /// Version management levels.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// No auto-versioning.
        /// </summary>
        NoAutoVersioning = 0,
        /// <summary>
        /// The resource is always checked out and checked in when possible.
        /// </summary>
        CheckOutCheckIn = 1,
        /// <summary>
        /// The resource is checked out and checked in when it is unlocked.
        /// </summary>
        CheckOutUnlockedCheckIn = 2,
        /// <summary>
        /// The resource is checked out but never checked in.
        /// </summary>
        CheckOut = 3,
        /// <summary>
        /// Exclusive lock owned by the user is always taken on the resource and checked out. After user saves the document, it's always checked in.
        /// </summary>
        LockedCheckOut = 4
    }

}
