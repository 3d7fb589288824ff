/*
 * Two language choices; an unset value defaults to CSharp (0) rather than VisualBasic (1).
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4108
{
    public enum LanguageType
    {
        CSharp,
        VisualBasic
    }
}
