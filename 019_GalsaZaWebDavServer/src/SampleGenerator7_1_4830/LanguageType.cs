/*
 * Chooses the target language for output; CSharp is zero and the default.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4830
{
    public enum LanguageType
    {
        CSharp,
        VisualBasic
    }
}
