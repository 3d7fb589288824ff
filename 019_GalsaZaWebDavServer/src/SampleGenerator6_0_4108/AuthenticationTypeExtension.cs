namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4108
{
    public static class AuthenticationTypeExtension
    {
        /// <summary>
        /// An internal function used to check if enum flags are present in AuthenticationType enum.
        /// </summary>
        /// <param name="authType">AuthenticationType enum to check.</param>
        /// <param name="flag">Flag to look for.</param>
        /// <returns>True if flag is present in enum.</returns>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // True only when every bit of flag is set, so a combined flag needs all its parts, and
            // a zero flag always matches.
            return (authType & flag) == flag;
        }
    }
}
