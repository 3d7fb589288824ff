/*
 * A flag set where each scheme owns one bit, so Basic | Ntlm equals 0x05.
 */
using System;

namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4325
{
    [Flags]
    public enum AuthenticationType
    {
        Basic = 0x01,
        Digest = 0x02,
        Ntlm = 0x04,
        Kerberos = 0x08,
        Msofba = 0x10,
        Cookies = 0x20,
        None = 0x40,
    }
}
