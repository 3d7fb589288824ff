/*
 * Defines bit flags that combine with OR. None is its own bit, 64, not zero.
 */
using System;

namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4012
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
