namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// Where to run a sample.
    /// </summary>
    public enum HostingEnvironment
    {
        /// <summary>
        /// Run as a IIS ASP.NET Application.
        /// </summary>
        IIS,

        /// <summary>
        /// Run as a HttpListener based Console Application or Windows Service.
        /// </summary>
        Listener,

        /// <summary>
        /// Run as an ASP.NET Core Application.
        /// </summary>
        NetCore,
    }
}
