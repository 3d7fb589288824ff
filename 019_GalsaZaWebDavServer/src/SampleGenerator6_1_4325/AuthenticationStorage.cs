/*
 * Names the two authentication storage choices: Windows is 0 and the default, Custom is 1.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4325
{
    public enum AuthenticationStorage
    {
        Windows,
        Custom
    }
}
