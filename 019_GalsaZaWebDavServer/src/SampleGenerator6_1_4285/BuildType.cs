/*
 * Lists two build kinds, with Server as the zero and default value and Wizard as 1.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4285{
	public enum BuildType{
		Server, Wizard
	}
}
