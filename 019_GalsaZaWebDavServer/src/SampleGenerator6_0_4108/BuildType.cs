/*
 * Two build kinds; an unset value defaults to Server, numbered 0 before Wizard.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4108
{
    public enum BuildType
    {
        Server,
        Wizard
    }
}
