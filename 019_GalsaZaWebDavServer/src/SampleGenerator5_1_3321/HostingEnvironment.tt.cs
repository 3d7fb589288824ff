namespace GalsaZa.WebDav.Server.SampleGenerator5_1_3321
{

    /// <summary>
    /// Describes HTTP server environment.
    /// </summary>
    public enum HostingEnvironment
    {

        /// <summary>
        /// Internet Information Server
        /// </summary>
        IIS,


        /// <summary>
        /// HttpListener class
        /// Allows hosting WebDAV server inside your application.
        /// </summary>
        Listener
    }
}
