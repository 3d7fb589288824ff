/*
 * Two build targets with implicit values; Server is zero and the default.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4830
{
    public enum BuildType
    { 
        Server,
        Wizard
    }
}
