using System;

namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// Listener authentication flags.
    /// </summary>
    [Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// Basic authentication.
        /// </summary>
        Basic = 1,

        /// <summary>
        /// Digest authentication.
        /// </summary>
        Digest = 2,

        /// <summary>
        /// Windows NTLM authentication.
        /// </summary>
        Ntlm = 4,

        /// <summary>
        /// Windows Kerberos authentication.
        /// </summary>
        Kerberos = 8,

        /// <summary>
        /// Microsoft Office Forms Based Authentication.
        /// </summary>
        Msofba = 16,

        /// <summary>
        /// Cookies authentication.
        /// </summary>
        Cookies = 32,

        /// <summary>
        /// No authentication.
        /// </summary>
        None = 64,
    }
}
