/*
 * Adds a bitwise flag test for AuthenticationType values.
 */
using System.Security.Principal;

namespace GalsaZa.WebDav.Server.SampleGenerator5_8_3741
{
    public static class AuthenticationTypeExtension
    {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // Needs every bit of flag set, so a zero flag always passes.
            return (authType & flag) == flag;
        }
    }
}
