/*
 * Defines a [Flags] set of authentication kinds whose members are distinct powers of two, so they
 * combine bitwise, e.g. Basic | Ntlm gives 5.
 */
using System;
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4285{
	[Flags]
	public enum AuthenticationType{
		Basic   = 1,
		Digest  = 2,
		Ntlm	= 4,
		Kerberos = 8,
		Msofba = 16,
		Cookies = 32,
		/// <summary>
		/// None is 64 rather than zero, so the default value 0 matches no named member.
		/// </summary>
		None = 64
	}
}
