namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// WebDAV implementation hosting environment.
    /// </summary>
    public enum HostingEnvironment
    {
        /// <summary>
        /// IIS hosting.
        /// </summary>
        IIS,

        /// <summary>
        /// Listener hosting.
        /// </summary>
        Listener,

        /// <summary>
        /// .Net Core hosting.
        /// </summary>
        NetCore
    }
}
