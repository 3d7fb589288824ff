namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// Build type.
    /// </summary>
    public enum BuildType
    {
        /// <summary>
        /// Server sample.
        /// </summary>
        Server,

        /// <summary>
        /// Sample Generator Wizard.
        /// </summary>
        Wizard,
    }
}
