/*
 * Extension method that tests whether every bit of one AuthenticationType value is set in another.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4325
{
    public static class AuthenticationTypeExtension
    {
        // 	Checks if AuthenticationType flag is set. 
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // The masking keeps only flag's bits, so a zero flag always yields true.
            return (authType & flag) == flag;
        }
    }
}
