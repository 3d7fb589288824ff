/*
 * Auto-versioning modes; NoAutoVersioning is 0, so an unset value defaults to it.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator4_5_3024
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
