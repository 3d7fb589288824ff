/*
 * Bit-flag set of authentication options that can be combined with bitwise OR.
 */
using System;

namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4830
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
        /// <summary>
        /// None has its own bit, so a zero value matches no named member.
        /// </summary>
        None = 64
    }
}
