namespace GalsaZa.WebDav.Server.SampleGenerator4_0_2382
{

    /// <summary>
    /// AuthenticationType extension.
    /// </summary>
    public static class AuthenticationTypeExtension
    {

        /// <summary>
        /// Determines whether an enumeration instance has flag.
        /// </summary>
        /// <param name="authType">Authentication type.</param>
        /// <param name="flag">Flag to check for.</param>
        /// <returns>True if this enumeration instance has flag; otherwise, False</returns>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // True only when every bit of flag is set in authType, so a combined flag needs all
            // its methods; a zero flag always matches.
            return (authType & flag) == flag;
        }

    }

}
