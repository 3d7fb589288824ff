/*
 * Defines three hosting choices, where IIS is the zero-valued default.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4853
{
    public enum HostingEnvironment
    {
        IIS,
        Listener,
        NetCore
    }
}
