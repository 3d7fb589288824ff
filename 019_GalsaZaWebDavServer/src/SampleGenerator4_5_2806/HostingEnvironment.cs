namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2806
{
    /// <summary>
    /// Determines hosting environment for this WebDAV sample.
    /// </summary>
    public enum HostingEnvironment
    {
        /// <summary>
        /// Use IIS hosting environment.
        /// </summary>
        IIS,

        /// <summary>
        /// Use listener hosting environment.
        /// </summary>
        Listener
    }
}
