/*
 * Formats console log entries as one line holding a local timestamp, a four-letter level tag
 * wrapped in ANSI color codes, and the message, followed by the exception text when there is one.
 * Write turns the level into both a tag and a console color, maps the color to an escape sequence,
 * and resets the color right after the tag so the message prints in the terminal's own color. The
 * name passed to the base constructor must match the FormatterName set when the console logger is
 * registered.
 */
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Logging.Console;

namespace GalsaZa.WebDav.VSCode.SampleBuild
{
    using System.IO;
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Logging.Console;
    using System;

    public class LoggerCustomFormatter : ConsoleFormatter
    {
        public LoggerCustomFormatter()
        : base("custom")
        {
        }
        #region Overrides

        public override void Write<TState>(
            in LogEntry<TState> logEntry,
            IExternalScopeProvider scopeProvider,
           TextWriter textWriter)
        {
            var shortLogLevelString = GetShortLogLevelString(logEntry.LogLevel);
            var logLevelColor = GetLogLevelConsoleColor(logEntry.LogLevel);

            // The entry's formatter builds the text from its state and exception.
            var message = logEntry.Formatter.Invoke(
                logEntry.State, logEntry.Exception);

            // The time is taken when the entry is written, not from the entry itself.
            var timestamp = DateTimeOffset.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // An empty message suppresses the line, but an attached exception is still written
            // below.
            if (!string.IsNullOrEmpty(message))
            {
                textWriter.WriteLine(
                    $"{timestamp} [{GetAnsiColorCode(logLevelColor)}{shortLogLevelString}{GetAnsiColorCode(null)}] {message}");
            }

            if (logEntry.Exception != null)
            {
                textWriter.WriteLine(logEntry.Exception.ToString());
            }
        }
        #endregion Overrides

        #region Messages
        /// <summary>
        /// LogLevel.None gives an empty tag. A value outside the enum throws
        /// ArgumentOutOfRangeException, which escapes Write.
        /// </summary>
        private string GetShortLogLevelString(LogLevel logLevel)
        {
            return logLevel switch
            {
                LogLevel.Trace => "trce",
                LogLevel.Debug => "dbug",
                LogLevel.Information => "info",
                LogLevel.Warning => "warn",
                LogLevel.Error => "fail",
                LogLevel.Critical => "crit",
                LogLevel.None => "",
                _ => throw new ArgumentOutOfRangeException(nameof(logLevel))
            };
        }

        /// <summary>
        /// Any unmatched value, including None, falls back to White.
        /// </summary>
        private ConsoleColor GetLogLevelConsoleColor(LogLevel logLevel)
        {
            return logLevel switch
            {
                LogLevel.Critical => ConsoleColor.Red,
                LogLevel.Error => ConsoleColor.Red,
                LogLevel.Warning => ConsoleColor.Yellow,
                LogLevel.Information => ConsoleColor.Green,
                LogLevel.Debug => ConsoleColor.Gray,
                LogLevel.Trace => ConsoleColor.Gray,
                _ => ConsoleColor.White
            };
        }

        /// <summary>
        /// Colors with no case fall through to the reset code. Gray, which Debug and Trace map to,
        /// is one of them, so those tags print uncolored.
        /// </summary>
        private string GetAnsiColorCode(ConsoleColor? color)
        {
            if (!color.HasValue) return "\u001b[0m"; // Сброс цвета

            return color.Value switch
            {
                ConsoleColor.Black => "\u001b[30m",
                ConsoleColor.Red => "\u001b[31m",
                ConsoleColor.Green => "\u001b[32m",
                ConsoleColor.Yellow => "\u001b[33m",
                ConsoleColor.Blue => "\u001b[34m",
                ConsoleColor.Magenta => "\u001b[35m",
                ConsoleColor.Cyan => "\u001b[36m",
                ConsoleColor.White => "\u001b[37m",
                _ => "\u001b[0m"
            };
        }
        #endregion Messages
    }
}
