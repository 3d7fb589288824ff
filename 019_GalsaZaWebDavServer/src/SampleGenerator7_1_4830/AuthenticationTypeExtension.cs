namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4830 {
    /// <summary>
    /// Extension class for checking AuthenticationType flags.
    /// </summary>
    public static class AuthenticationTypeExtension {
        /// <summary>
        /// Checks if an AuthenticationType has a specific flag.
        /// </summary>
        /// <param name="authType">The AuthenticationType to check.</param>
        /// <param name="flag">The flag to check for.</param>
        /// <returns>True if the flag is set, false otherwise.</returns>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag) {
            // A flag made of several bits returns true only when every one of those bits is set,
            // and a zero flag always returns true.
            return (authType & flag) == flag;
        }
    }
}
