/*
 * Lists five auto-versioning modes, numbered 0 to 4, with NoAutoVersioning as the zero and default
 * value.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4285{
	public enum AutoVersionMode{
		NoAutoVersioning, CheckOutCheckIn, CheckOutUnlockedCheckIn, CheckOut, LockedCheckOut 
	}
}
