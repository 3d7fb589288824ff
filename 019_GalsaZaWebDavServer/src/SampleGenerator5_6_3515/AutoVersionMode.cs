/*
 * Auto-versioning modes as plain sequential values from zero, so NoAutoVersioning is the enum's
 * default value.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator5_6_3515
{
    /// <summary>
    /// Auto-versioning mode.
    /// </summary>
    public enum AutoVersionMode
    {
        NoAutoVersioning,
        CheckOutCheckIn,
        CheckOutUnlockedCheckIn,
        CheckOut,
        LockedCheckOut,
    }
}
