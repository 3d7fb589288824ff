/*
 * Three hosting options numbered in order; IIS is zero and the default.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4830
{
    public enum HostingEnvironment
    { 
        IIS,
        Listener,
        NetCore
    }
}
