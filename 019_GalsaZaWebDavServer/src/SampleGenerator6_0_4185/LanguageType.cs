/*
 * Two-member enumeration; CSharp takes the default value zero, VisualBasic one.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4185
{
    public enum LanguageType
    {
        CSharp,
        VisualBasic
    }
}
