/*
 * Enumeration with two members; Windows holds the default value zero.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4185
{
    public enum AuthenticationStorage
    {
        Windows,
        Custom
    }
}
