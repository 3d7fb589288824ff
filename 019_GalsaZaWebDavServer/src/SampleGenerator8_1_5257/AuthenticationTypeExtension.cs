namespace GalsaZa.WebDav.Server.SampleGenerator8_1_5257
{
    /// <summary>
    /// Provides extension for <see cref="AuthenticationType"/> enum.
    /// </summary>
    public static class AuthenticationTypeExtension
    {
        /// <summary>
        /// Test if specified flag is set.
        /// </summary>
        /// <param name="authType">Calling instance.</param>
        /// <param name="flag">Flag to test if it is set.</param>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // True only when every bit of flag is set in authType; a flag value of zero always
            // yields true.
            return (authType & flag) == flag;
        }
    }
}
