namespace GalsaZa.WebDav.Server.SampleGenerator8_0_5051
{
    /// <summary>
    /// Authentication type.
    /// </summary>
    [System.Flags]
    public enum AuthenticationType
	{
        /// <summary>
        /// Authenticate users using HTTP Basic authentication. 
        /// </summary>
        Basic = 1,
        /// <summary>
        /// Authenticate users using HTTP Digest authentication. 
        /// </summary>
        Digest = 2,
        /// <summary>
        /// Authenticate users using HTTP NTLM authentication. 
        /// </summary>
        Ntlm = 4,
        /// <summary>
        /// Authenticate users using HTTP Negotiate authentication (Kerberos or NTLM). 
        /// </summary>
        Kerberos = 8,
        /// <summary>
        /// Authenticate users using Microsoft Office Forms Based Authentication (MS-OFBA).
        /// </summary>
        Msofba = 16,
        /// <summary>
        /// Authenticate users using HTTP authentication cookies.
        /// </summary>
        Cookies = 32,
        /// <summary>
        /// No user authentication
        /// </summary>
        None = 64,
    }
}
