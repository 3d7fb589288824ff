/*
 * Extension method that tests whether every bit of a flag is set.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator5_7_3609
{
    public static class AuthenticationTypeExtension
    {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // A zero flag always returns true.
            return (authType & flag) == flag;
        }
    }
}
