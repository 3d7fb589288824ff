using System;
using System.Diagnostics;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Logger
{
    /// <summary>
    /// Logger an engine uses until the caller sets its own: writes to <see cref="Trace"/>; debug messages only when <see cref="IsDebugEnabled"/> is set.
    /// </summary>
    public class DefaultLoggerImpl : ILogger
    {
        public bool IsDebugEnabled { get; set; }

        public LogFlagsEnum LogFlags { get; set; } = LogFlagsEnum.LogGetResponseBody | LogFlagsEnum.LogPutRequestBody;

        public void LogDebug(string message)
        {
            if (IsDebugEnabled)
            {
                Trace.WriteLine(message);
            }
        }

        public void LogError(string message, Exception exception)
        {
            Trace.TraceError("{0} {1}", message, exception);
        }
    }
}
