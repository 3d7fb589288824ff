namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2958
{
    /// <summary>
    /// Extension methods to simify usage of flags in AuthenticationType enum.
    /// </summary>
    public static class AuthenticationTypeExtension
    {
        /// <summary>
        /// Return true if all of the specified authentification flags are set.
        /// </summary>
        /// <param name="authType">AuthenticationType flags.</param>
        /// <param name="flag">Flag to check.</param>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // A multi-bit flag matches only when every bit is set; a zero flag always returns
            // true.
            return (authType & flag) == flag;
        }
    }
}
