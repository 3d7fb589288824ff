/*
 * Lists three hosting environments; IIS, listed first, is the default value 0.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4012 {
    public enum HostingEnvironment {

        IIS,

        Listener,

        NetCore,
    }
}
