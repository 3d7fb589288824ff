namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4853
{
    /// <summary>
    /// Defines the resulting solution' project build type, server or wizard.
    /// </summary>
    public enum BuildType
    {
        /// <summary>
        /// Server is zero, so an unset build type means a server project.
        /// </summary>
        Server,
        Wizard
    }
}
