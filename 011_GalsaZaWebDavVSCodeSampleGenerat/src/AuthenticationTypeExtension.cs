namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Provides extension methods for <see cref="AuthenticationType"/> enumeration.
    /// </summary>
    public static class AuthenticationTypeExtension
    {
        /// <summary>
        /// Determines whether a specific flag is set.
        /// </summary>
        /// <param name="authType">Authentication type to check.</param>
        /// <param name="flag">Flag value to check.</param>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // True only when every bit of flag is set; a zero flag is always true.
            return (authType & flag) == flag;
        }
    }
}
