/*
 * Lists two language choices; CSharp, listed first, is the default value 0.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4012 {
    public enum LanguageType {
        CSharp,
        VisualBasic,
    }
}
