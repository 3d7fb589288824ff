/*
 * Flags enumeration whose members each occupy a distinct bit, so values combine bitwise.
 */
using System;

namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4185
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
        /// None is its own bit rather than zero.
        /// </summary>
        None = 64
    }
}
