/*
 * Bit flags for authentication schemes; each member is a distinct power of two, so values combine
 * with |.
 */
using System;

namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4108
{
    [Flags]
    public enum AuthenticationType
    {
        Basic = 1,
        Digest = 2,
        Ntlm = 4,
        Kerberos = 8,
        Msofba = 16,
        Cookies = 32,
        None = 64
    }
}
