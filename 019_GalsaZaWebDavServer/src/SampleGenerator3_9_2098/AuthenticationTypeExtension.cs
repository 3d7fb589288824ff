/*
 * Adds a bit test for AuthenticationType: true only when every bit set in flag is also set in
 * authType.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator3_9_2098
{
    public static class AuthenticationTypeExtension
    {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // For example, 0b101 & 0b100 gives 0b100, so true; a zero flag always returns true.
            return (authType & flag) == flag;
        }
    }
}
