namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Autoversioning mode that will be applied to all documents in the repository if the user
    /// doesn't specify autoversioning mode on a per-document basis.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// Implicit values start at zero, so NoAutoVersioning is the default when nothing is set,
        /// and reordering members changes stored numbers.
        /// </summary>
        NoAutoVersioning,
        CheckOutCheckIn,
        CheckOutUnlockedCheckIn,
        CheckOut,
        LockedCheckOut
    }
}
