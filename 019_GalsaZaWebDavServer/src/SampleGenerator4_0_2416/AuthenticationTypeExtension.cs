using System;

namespace GalsaZa.WebDav.Server.SampleGenerator4_0_2416
{
    /// <summary>
    /// Extension methods for AuthenticationType
    /// </summary>
    public static class AuthenticationTypeExtension
    {
        /// <summary>
        /// Determines whether an flag is set
        /// </summary>
        /// <param name="authType">Authentication flag</param>
        /// <param name="flag">Authentication flag to test</param>
        /// <returns> True if flag is set </returns>
        public static Boolean HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // True only when every bit of flag is set, so a combined flag needs all its bits and a
            // zero flag always matches.
            return (authType & flag) == flag;
        }
    }
}
