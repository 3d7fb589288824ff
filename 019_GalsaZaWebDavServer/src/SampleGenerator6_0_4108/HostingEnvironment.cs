/*
 * Three hosting choices numbered 0 to 2; an unset value defaults to IIS.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4108
{
    public enum HostingEnvironment
    {
        IIS,
        Listener,
        NetCore
    }
}
