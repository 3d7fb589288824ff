namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Server is zero, so an unset build type means a server sample.
    /// </summary>
    public enum BuildType
    {
        /// <summary>
        /// Generate a server WebDAV implementation sample.
        /// </summary>
        Server,

        /// <summary>
        /// Generate a client WebDAV UI sample.
        /// </summary>
        Wizard
    }
}
