#pragma warning disable 1591

namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2672
{
    /// <summary>
    /// Transformation Auto vesion mode.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// Being first, this is value 0 and the default for an unset AutoVersionMode; inserting
        /// members above shifts every numeric value.
        /// </summary>
        NoAutoVersioning,
        CheckOutCheckIn,
        CheckOutUnlockedCheckIn,
        CheckOut,
        LockedCheckOut,
    }

    /// <summary>
    /// Transformation hosting environment.
    /// </summary>
    public enum HostingEnvironment
    {
        IIS,
        Listener
    }

    /// <summary>
    /// Transformation storage type.
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// Db is value 0, so an unset StorageType means database storage.
        /// </summary>
        Db,
        Ntfs,
        Blank
    }
}

#pragma warning restore 1591
