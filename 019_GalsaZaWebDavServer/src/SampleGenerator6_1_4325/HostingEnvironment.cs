/*
 * Names three hosting choices, numbered 0 to 2; IIS is the zero default.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4325
{
    public enum HostingEnvironment
    {
        IIS,
        Listener,
        NetCore
    }
}
