/*
 * Authentication types as bit flags; each is a distinct power of two, so values combine with OR.
 */
using System;

namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Enumeration of authentication types.
    /// </summary>
    [Flags]
    public enum AuthenticationType : int
    {
        Basic = 1,
        Digest = 2,
        Ntlm = 4,
        Kerberos = 8,
        Msofba = 16,
        Cookies = 32,
        /// <summary>
        /// None is its own bit rather than zero, so a value of 0 differs from None.
        /// </summary>
        None = 64
    }
}
