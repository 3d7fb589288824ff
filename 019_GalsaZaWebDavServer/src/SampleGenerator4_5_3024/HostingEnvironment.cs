/*
 * Two hosting choices: IIS is 0, the default, and Listener is 1.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator4_5_3024
{
    public enum HostingEnvironment
    {
        IIS,
        Listener,
    }
}
