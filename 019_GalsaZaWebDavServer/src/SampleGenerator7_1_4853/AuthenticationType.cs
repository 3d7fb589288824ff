/*
 * Bit flags naming authentication schemes, which can be combined with bitwise OR.
 */
using System;

namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4853
{
    /// <summary>
    /// The authentication type.
    /// </summary>
    [Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// None is bit 64 rather than zero, so the enum's default value is not None.
        /// </summary>
        None = 64,
        Basic = 1,
        Digest = 2,
        Ntlm = 4,
        Kerberos = 8,
        Msofba = 16,
        Cookies = 32
    }
}
