/*
 * Single-bit flags valued 1 to 64 that can be OR-combined to select several authentication
 * schemes; None is 64, not zero.
 */
using System;

namespace GalsaZa.WebDav.Server.SampleGenerator5_6_3515
{
    /// <summary>
    /// Authentication type.
    /// </summary>
    [Flags]
    public enum AuthenticationType
    {
        Basic = 1 << 0,
        Digest = 1 << 1,
        Ntlm = 1 << 2,
        Kerberos = 1 << 3,
        Msofba = 1 << 4,
        Cookies = 1 << 5,
        None = 1 << 6,
    }
}
