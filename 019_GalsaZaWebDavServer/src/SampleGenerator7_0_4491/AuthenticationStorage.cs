/*
 * Names two authentication storage options with fixed values: Windows is zero and Custom is one.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_0_4491
{
    public enum AuthenticationStorage
    {
        Windows = 0,
        Custom = 1
    }
}
