/*
 * Two-member enumeration with implicit values; Server is zero, Wizard one.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4185
{
    public enum BuildType
    {
        Server,
        Wizard
    }
}
