/*
 * Tests whether an AuthenticationType value has every bit of a given flag set.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator5_5_3491
{
    public static class AuthenticationTypeExtension
    {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // A zero flag always returns true; a multi-bit flag needs all bits present.
            return (authType & flag) == flag;
        }
    }
}
