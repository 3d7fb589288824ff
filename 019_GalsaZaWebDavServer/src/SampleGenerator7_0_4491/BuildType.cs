/*
 * Names two build kinds with fixed values: Server is zero and Wizard is one.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_0_4491
{
    public enum BuildType
    {
        Server = 0,
        Wizard = 1
    }
}
