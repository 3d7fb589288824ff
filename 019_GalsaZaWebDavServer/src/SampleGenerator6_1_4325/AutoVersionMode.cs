/*
 * Names five auto-versioning modes, numbered 0 to 4; NoAutoVersioning is the zero default.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4325
{
    public enum AutoVersionMode
    {
        NoAutoVersioning,
        CheckOutCheckIn,
        CheckOutUnlockedCheckIn,
        CheckOut,
        LockedCheckOut,
    }
}
