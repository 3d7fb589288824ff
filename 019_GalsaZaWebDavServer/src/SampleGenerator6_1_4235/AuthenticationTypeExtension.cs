/*
 * Tests whether an AuthenticationType value contains a given flag by treating values as bit sets.
 */
using GalsaZa.WebDav.Server.Samples.Client.Storage;

namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4235
{
    public static class AuthenticationTypeExtension
    {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // True only when every bit of flag is set in authType, so a zero flag always passes.
            return (authType & flag) == flag;
        }
    }
}
