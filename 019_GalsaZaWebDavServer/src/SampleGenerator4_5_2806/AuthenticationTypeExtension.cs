/*
 * Tests whether every bit of a given flag is set in an authentication type value.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2806
{
    public static class AuthenticationTypeExtension
    {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // A zero flag always yields true.
            return (authType & flag) == flag;
        }
    }
}
