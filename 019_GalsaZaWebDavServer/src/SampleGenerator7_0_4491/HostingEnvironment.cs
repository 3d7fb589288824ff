/*
 * Names three hosting choices, IIS, Listener and NetCore, with values zero through two.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_0_4491
{
    public enum HostingEnvironment
    {
        IIS = 0,
        Listener = 1,
        NetCore = 2
    }
}
