/*
 * Adds a flag test for AuthenticationType values combined as bits.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator5_7_3625
{
    public static class AuthenticationTypeExtension
    {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // True only if every bit of flag is set; zero always matches.
            return (authType & flag) == flag;
        }
    }
}
