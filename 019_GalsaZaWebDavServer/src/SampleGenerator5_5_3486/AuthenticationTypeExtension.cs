namespace GalsaZa.WebDav.Server.SampleGenerator5_5_3486
{
    /// <summary>
    ///  A set of Extension methods for <see cref="AuthenticationType"/>.
    /// </summary>
    public static class AuthenticationTypeExtension
    {
        /// <summary>
        /// Determines if authentication type contais all authentication methods from flag authentication type
        /// </summary>
        /// <param name="authType">Authentication types</param>
        /// <returns>True if flag is set</returns>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // Every bit of flag must be set, so a zero flag always returns true; authType 3 with
            // flag 6 returns false.
            return (authType & flag) == flag;
        }

    }
}
