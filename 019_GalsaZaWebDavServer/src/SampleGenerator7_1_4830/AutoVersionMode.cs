/*
 * Five auto-versioning choices; NoAutoVersioning is value zero and thus the default.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4830
{
    public enum AutoVersionMode
    {
        NoAutoVersioning,
        CheckOutCheckIn,
        CheckOutUnlockedCheckIn,
        CheckOut,
        LockedCheckOut
    }
}
