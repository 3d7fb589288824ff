/*
 * Two authentication storage choices; an unset value defaults to Windows, the zero member.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4108
{
    public enum AuthenticationStorage
    {
        Windows,
        Custom
    }
}
