/*
 * Lists two language choices, with CSharp as the zero and default value and VisualBasic as 1.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4285{
	public enum LanguageType{
		CSharp, VisualBasic
	}
}
