/*
 * Three-member enumeration with implicit values; IIS is zero, Listener one, NetCore two.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4185
{
    public enum HostingEnvironment
    {
        IIS,
        Listener,
        NetCore
    }
}
