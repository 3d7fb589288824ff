/*
 * Names two language choices: CSharp is 0 and the default, VisualBasic is 1.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4325
{
    public enum LanguageType
    {
        CSharp,
        VisualBasic
    }
}
