namespace GalsaZa.WebDav.Server.SampleGenerator8_0_5051
{
    /// <summary>
    /// Hosting environment.
    /// </summary>
	public enum HostingEnvironment
	{
        /// <summary>
        /// IIS-based add-in.
        /// </summary>
        IIS,
        /// <summary>
        /// WebDAV Listener.
        /// </summary>
        Listener,
        /// <summary>
        /// WebDAV Server with .NET Core.
        /// </summary>
        NetCore
    }
}
