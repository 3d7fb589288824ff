namespace GalsaZa.WebDav.Server.SampleGenerator8_0_5051
{
    /// <summary>
    /// Auto versioning mode defined by the addin.
    /// </summary>
	public enum AutoVersionMode
	{
        /// <summary>
        /// Document versioning is not supported.
        /// </summary>
        NoAutoVersioning,
        /// <summary>
        /// Files are checked out silently on PUT and immediately checked in after file content is updated.
        /// </summary>
        CheckOutCheckIn,
        /// <summary>
        /// Updating a file that is not locked by the user results in an automatic check-out on PUT, with immediately	check-in.
        /// </summary>
        CheckOutUnlockedCheckIn,
        /// <summary>
        /// Files are checked out silently and stay checked out, no check in is performed automatically.
        /// User can explicitly check in the document via WebDAV Check In method.
        /// </summary>
        CheckOut,
        /// <summary>
        /// Files are checked out silently using an exclusive write lock (only creator can write) with lock scope defined by the addin,
        /// typically session based. 
        /// User can explicitly check in the document by unlocking via WebDAV UNLOCK method.
        /// </summary>
        LockedCheckOut,
    }
}
