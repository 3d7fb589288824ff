/*
 * Lists two mutually exclusive choices of authentication storage, with Windows as the zero and
 * default value and Custom as 1.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4285{
	public enum AuthenticationStorage{
		Windows, Custom
	}
}
