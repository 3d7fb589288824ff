/*
 * Declares the authentication schemes, which combine as bit flags, and the auto-versioning modes,
 * of which a value holds only one.
 */
using System;

namespace GalsaZa.WebDav.Server.SampleGenerator5_5_3486
{
    [Flags]
    public enum AuthenticationType
    {
        Basic = 0x1, 
        Digest = 0x2, 
        Ntlm = 0x4, 
        Kerberos = 0x8, 
        Msofba = 0x10, 
        Cookies = 0x20,
        /// <summary>
        /// None has its own bit rather than zero, so a value can combine it with other schemes.
        /// </summary>
        None = 0x40,
    }

    public enum AutoVersionMode
    {
        NoAutoVersioning = 0,
        CheckOutCheckIn = 1,
        CheckOutUnlockedCheckIn = 2,
        CheckOut = 3,
        LockedCheckOut = 4
    }
}
