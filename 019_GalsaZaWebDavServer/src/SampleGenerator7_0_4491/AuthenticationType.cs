namespace GalsaZa.WebDav.Server.SampleGenerator7_0_4491
{
    /// <summary>
    /// Sample build authentication methods.
    /// </summary>
    [System.Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// No authentication.
        /// </summary>
        None = 64,
        /// <summary>
        /// Basic HTTP authentication.
        /// </summary>
        /// <remarks>For WebDAV only.</remarks>
        Basic = 1,
        /// <summary>
        /// Digest HTTP authentication.
        /// </summary>
        /// <remarks>For WebDAV only.</remarks>
        Digest = 2,
        /// <summary>
        /// NTLM authentication.
        /// </summary>
        /// <remarks>For Microsoft WebDAV and MS Office clients only.</remarks>
        Ntlm = 4,
        /// <summary>
        /// Kerberos authentication. \remarks For Microsoft WebDAV and MS Office clients only.
        /// </summary>
        Kerberos = 8,
        /// <summary>
        /// MSOFBA (for Microsoft Office Forms Based Authentication) authentication.
        /// </summary>
        Msofba = 16,
        /// <summary>
        /// Forms based cookie authentication.
        /// </summary>
        /// <remarks>
        /// For DAV clients only, not for web browsers. If access is to be provided to a web browsers, the user will be redirected
        /// to a login page on each and every request. For web browsers access, use Http Forms Authentication or ASP.NET SSO (Single Sign-On) Forms Authentication.
        /// </remarks>
        Cookies = 32,
    }

}
