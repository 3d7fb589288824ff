/*
 * Two-option setting for where authentication is handled; Windows is value zero and the default.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4830
{
    public enum AuthenticationStorage
    {
        Windows,
        Custom
    }
}
