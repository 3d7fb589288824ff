namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4806
{
    /// <summary>
    /// This class is used to extend the AuthenticationType enum with a HasFlag method.  The HasFlag method is used to check if a flag is set in the AuthenticationType enum.
    /// </summary>
    public static class AuthenticationTypeExtension
    {
        public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
        {
            // True only when every bit of flag is set; a zero flag always returns true.
            return (authType & flag) == flag;
            
        }
    }
}
