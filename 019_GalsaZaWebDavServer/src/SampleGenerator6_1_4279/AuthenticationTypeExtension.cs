/*
 * Adds a bitwise flag test to AuthenticationType values.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4279 {
    public static class AuthenticationTypeExtension {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag) {
            // Every bit of flag must be set; a zero flag always matches.
            return (authType & flag) == flag;
        }
    }
}
