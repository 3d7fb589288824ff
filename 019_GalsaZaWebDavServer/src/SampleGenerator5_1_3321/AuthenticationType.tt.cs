/*
 * Authentication schemes as single-bit flags that combine by OR; Basic | Ntlm gives 5.
 */
using System;

namespace GalsaZa.WebDav.Server.SampleGenerator5_1_3321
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
