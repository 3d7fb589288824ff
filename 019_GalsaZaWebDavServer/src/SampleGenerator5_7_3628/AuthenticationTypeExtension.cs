/*
 * Checks whether an AuthenticationType value includes every bit of another.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator5_7_3628
{
    public static class AuthenticationTypeExtension
    {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // A zero flag always matches.
            return (authType & flag) == flag;
        }
    }
}
