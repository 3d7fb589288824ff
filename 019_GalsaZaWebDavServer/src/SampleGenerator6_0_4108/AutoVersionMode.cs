/*
 * Five auto-versioning modes numbered 0 to 4; an unset value means NoAutoVersioning.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4108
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
