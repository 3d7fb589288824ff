namespace GalsaZa.WebDAV.Logger
{
    /// <summary>
    /// Log Leve ENUM
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// verbose levele.
        /// </summary>
        All = 0,
        /// <summary>
        /// Debug level.
        /// </summary>
        Debug = 1,
        /// <summary>
        /// Information only level.
        /// </summary>
        Info = 2,
        /// <summary>
        /// Warning level.
        /// </summary>
        Warn = 3,
        /// <summary>
        /// Error level.
        /// </summary>
        Error = 4,
        /// <summary>
        /// Application fatal error level.
        /// </summary>
        Fatal = 5, 
        /// <summary>
        /// turn logging off.
        /// </summary>
        Off = 6
    }
}
