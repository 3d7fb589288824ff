namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2909
{
    /// <summary>
    /// Extension methods for the AuthenticationType enum.
    /// </summary>
    public static class AuthenticationTypeExtension
    {

        /// <summary>
        /// Determines whether the specified AuthenticationType includes the specified flag.
        /// </summary>
        /// <param name="authType">The authentication type to check.</param>
        /// <param name="flag">The flag to check for.</param>
        /// <returns>True if the specified AuthenticationType includes the specified flag; otherwise, false.</returns>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // A combined flag matches only when all of its bits are set in authType, and a zero
            // flag always returns true.
            return (authType & flag) == flag;
        }
    }
}
