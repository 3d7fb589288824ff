/*
 * Five-member enumeration with implicit values 0 through 4, NoAutoVersioning being zero.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4185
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
