namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2657
{
    /// <summary>
    /// Extends AuthenticationType with HasFlag support for net35.
    /// </summary>
    public static class AuthenticationTypeExtension
    { 
        /// <summary>
        /// Determines whether specified flag is turned on in current value.
        /// </summary>
        /// <param name="authType">Current authentication type you would like to check.</param>
        /// <param name="flag">The authentication type that you would like to check existence for in the current authentication type.</param>
        /// <returns>True if the specified authentication type was included in the current authentication type, false otherwise.</returns>
        /// <despam>This method determines whether one or several authentication methods (speficied be <b>flag</b> parameter) are turned on in the current applied authentication methods (specified by <b>authType</b>).</despam>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // Returns true only when every bit of flag is set in authType: 0101 with flag 0110
            // gives 0100, so false. A flag of zero always yields true.
            return (authType & flag) == flag;
        }
    }
}
