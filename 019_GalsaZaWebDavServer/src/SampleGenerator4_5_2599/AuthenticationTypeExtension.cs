using GalsaZa.WebDav.Server.Methods.Configuration;

namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2599
{
    /// <summary>
    /// Extensions for <see cref="AuthenticationType"/> enum.
    /// </summary>
    public static class AuthenticationTypeExtension
    {
        /// <summary>
        /// Checks if enum has the specified flag.
        /// </summary>
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // True only when all bits of flag are set; a zero flag always yields true.
            return (authType & flag) == flag;
        }
    }
}
