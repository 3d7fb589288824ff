/*
 * Adds a bitwise test for whether an AuthenticationType value contains given flags.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator3_9_2111
{
    public static class AuthenticationTypeExtension
    {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // Every bit of flag must be set, so a zero flag always yields true.
            return (authType & flag) == flag;
        }
    }
}
