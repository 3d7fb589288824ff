/*
 * Names two build kinds: Server is 0 and the default, Wizard is 1.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4325
{
    public enum BuildType
    {
        Server,
        Wizard
    }
}
