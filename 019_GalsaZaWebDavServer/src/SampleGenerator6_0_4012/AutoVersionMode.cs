/*
 * Lists five auto-versioning modes; NoAutoVersioning, listed first, is the default value 0.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4012 {
    public enum AutoVersionMode {
        NoAutoVersioning,
        CheckOutCheckIn,
        CheckOutUnlockedCheckIn,
        CheckOut,
        LockedCheckOut,
    }
}
