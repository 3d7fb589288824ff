#region Using directives


#endregion

namespace GalsaZa.WebDav.Server.SampleGenerator5_7_3670
{
    /// <summary>
    /// Defines extension methods for 'AuthenticationType' enum class.
    /// </summary>
    public static class AuthenticationTypeExtension
    {
        /// <summary>
        /// Determines whether a specified 'AuthenticationType' flag is set in the 
        /// 'AuthenticationType' instance.
        /// </summary>
        /// <param name="authType">The 'AuthenticationType' instance to check.</param>
        /// <param name="flag">The 'AuthenticationType' flag to check.</param>
        /// <returns>'true' if 'flag' is set in 'authType'; otherwise, 'false'.</returns>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // Every bit of flag must be set in authType, so a combined flag needs all its options
            // on, and a zero flag always returns true.
            return (authType & flag) == flag;
        }
    }
}
