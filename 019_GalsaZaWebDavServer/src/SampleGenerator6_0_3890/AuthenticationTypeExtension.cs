/*
 * Adds a bitwise test for whether an AuthenticationType includes given bits.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_3890 
{
	public static class AuthenticationTypeExtension
	{
		public static bool HasFlag(this AuthenticationType authType, AuthenticationType flag)
		{
			// True only when every bit of flag is set; zero always matches.
			return (authType & flag) == flag;
		}
	}
}
