/*
 * Adds a bitwise flag check for AuthenticationType values.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator5_6_3515
{
    public static class AuthenticationTypeExtension
    {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // True only when every bit of flag is set, so a zero flag always matches.
            return (authType & flag) == flag;
        }
    }
}
