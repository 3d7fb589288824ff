/*
 * Names two languages with fixed values: CSharp is zero and VisualBasic is one.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_0_4491
{
    public enum LanguageType
    {
        CSharp = 0,
        VisualBasic = 1
    }
}
