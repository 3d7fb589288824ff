using System;



namespace GalsaZa.Server
{
    /// <summary>
    /// Logs engine operation and requests.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Logs a message at debug level.
        /// </summary>
        /// <param name="message">The message to log</param>
        void LogDebug(string message);

        /// <summary>
        /// Logs error.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <param name="exception"><see cref="Exception"/> to log.</param>
        void LogError(string message, Exception exception);

        /// <summary>
        /// Specifies whether logging is on a debug level.
        /// </summary>
        bool IsDebugEnabled
        {
            // Check this before building costly debug messages.
            get;
        }

        /// <summary>
        /// Used to switch on/off which parts of the requests are logged.
        /// By default input and output body is included.
        /// </summary>
        LogFlagsEnum LogFlags
        {
            // Settable at run time; both flags are on by default, so request and response bodies
            // are logged unless one is turned off.
            get;
            set;
        }
    }

    /// <summary>
    /// Switch debug logging options on/off.
    /// </summary>
    [Flags]
    public enum LogFlagsEnum
    {
        /// <summary>
        /// Debug log of requests with HTTP method other than POST and other than PUT will include response body.
        /// </summary>
        LogGetResponseBody = 0x01,

        /// <summary>
        /// Debug log of requests with HTTP method POST or PUT will include request body.
        /// </summary>
        LogPutRequestBody = 0x02,
    }
}
