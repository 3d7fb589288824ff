/*
 * Extends AuthenticationType with a bitwise HasFlag check.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2672
{
    /// <summary>
    /// Polyfill for AuthenticationType.HasFlag (.NET 4)
    /// </summary>
    public static class AuthenticationTypeExtension
    {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // Every bit of flag must be set, so a zero flag always gives true.
            return (authType & flag) == flag;
        }
    }
}
