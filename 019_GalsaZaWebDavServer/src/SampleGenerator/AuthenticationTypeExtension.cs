namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// Extension method that adds bitwise comparison methods to <see cref="AuthenticationType"/>.
    /// </summary>
    public static class AuthenticationTypeExtension
    {
        /// <summary>
        /// Compares the value to the .NET bit flag.
        /// </summary>
        /// <param name="authType">Authentication type.</param>
        /// <param name="flag">Bit flag.</param>
        /// <returns><b>True</b> if flag is set, <b>false</b> otherwise.</returns>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // A multi-bit flag counts as set only when every one of its bits is set; a zero flag
            // is always reported as set.
            return (authType & flag) == flag;
        }
    }
}
