using System;

namespace GalsaZa.WebDav.Server.SampleGenerator7_0_4491
{
    /// <summary>
    /// Type extension utility.
    /// </summary>
    public static class AuthenticationTypeExtension
    {
        /// <summary>
        /// Determine whether one or more bit fields are set in the current instance.
        /// </summary>
        /// <param name="authType">Authentication type</param>
        /// <param name="flag">Flag</param>
        /// <returns>True if set</returns>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // Every bit in flag must be set, not just one of them, so a zero flag always returns
            // true.
            return (authType & flag) == flag;
        }
    }

}
