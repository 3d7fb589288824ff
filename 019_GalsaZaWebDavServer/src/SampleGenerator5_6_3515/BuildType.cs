namespace GalsaZa.WebDav.Server.SampleGenerator5_6_3515
{
    /// <summary>
    /// Build type - server or wizard.
    /// </summary>
    public enum BuildType
    {
        /// <summary>
        /// Server is zero and so is the default when no build type is set.
        /// </summary>
        Server,
        Wizard,
    }
}
