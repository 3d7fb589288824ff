using System;

namespace GalsaZa.WebDav.Server.SampleGenerator7_0_4450
{
    /// <summary>Class AuthenticationTypeExtension. </summary>
    public static class AuthenticationTypeExtension {
        /// <summary>Determines whether [has flag] [the specified authentication type].</summary>
        /// <param name="authType">Type of the authentication.</param>
        /// <param name="flag">The flag.</param>
        /// <returns><c>true</c> if [has flag] [the specified authentication type]; otherwise, <c>false</c>.</returns>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // True only when every bit of flag is set in authType, so a combined flag needs all
            // its options and zero always matches.
            return (authType & flag) == flag;
        }
    }
}
