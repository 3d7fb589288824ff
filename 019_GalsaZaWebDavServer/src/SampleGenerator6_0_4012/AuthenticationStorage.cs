/*
 * Lists the two places authentication can be stored; Windows, listed first, is the default value
 * 0.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4012 {
    public enum AuthenticationStorage {
        Windows,
        Custom,
    }
}
