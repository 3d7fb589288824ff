namespace GalsaZa.WebDav.Server.SampleGenerator6_0_3893
{
    /// <summary>
    /// Provides <see cref="AuthenticationType"/> enum extension methods.
    /// </summary>
    public static class AuthenticationTypeExtension
    {
        /// <summary>
        /// Determines whether a specified flag is set.
        /// </summary>
        /// <param name="authType">Instance of <see cref="AuthenticationType"/> type.</param>
        /// <param name="flag">One of the constants of type <see cref="AuthenticationType"/> which this method will determine.</param>
        /// <returns>True if all bits of the specified flag are set, otherwise false.</returns>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // Every bit of flag must be set: 0b0011 with flag 0b0101 masks to 0b0001, giving
            // false. A zero flag always returns true.
            return (authType & flag) == flag;
        }
    }
}
