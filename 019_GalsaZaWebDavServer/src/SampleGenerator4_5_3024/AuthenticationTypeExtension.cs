namespace GalsaZa.WebDav.Server.SampleGenerator4_5_3024
{
    /// <summary>
    /// Authentication type enum extension class.
    /// </summary>
    public static class AuthenticationTypeExtension
    {
        /// <summary>
        /// Check type of authentication (ex. selected.HasFlag(AuthenticationType.Anonymous)).
        /// </summary>
        /// <param name="authType">Authentication type enum.</param>
        /// <param name="flag">Flag enum.</param>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // True only when every bit of flag is set; a combined flag needs all parts, zero
            // always matches.
            return ((authType & flag) == flag);
        }
    }
}
