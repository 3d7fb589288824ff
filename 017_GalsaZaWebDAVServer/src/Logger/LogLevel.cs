namespace GalsaZa.WebDAV.Server.Logger
{
    /// <summary>
    /// Log level.
    /// </summary>
    internal enum LogLevel
    {
        /// <summary>
        /// All.
        /// </summary>
        All,
        /// <summary>
        /// Debug.
        /// </summary>
        Debug,
        /// <summary>
        /// Info.
        /// </summary>
        Info,
        /// <summary>
        /// Warn.
        /// </summary>
        Warn,
        /// <summary>
        /// Error.
        /// </summary>
        Error,
        /// <summary>
        /// Fatal.
        /// </summary>
        Fatal,
        /// <summary>
        /// Off.
        /// </summary>
        Off
    }
}
