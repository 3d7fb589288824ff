namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4853
{
    /// <summary>
    /// Defines versioning modes that are supported by the server.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// Values are ordinal from zero; NoAutoVersioning is the default mode.
        /// </summary>
        NoAutoVersioning,
        CheckOutCheckIn,
        CheckOutUnlockedCheckIn,
        CheckOut,
        LockedCheckOut
    }
}
