using System;

namespace GalsaZa.WebDAV.Server.Class2
{
    /// <summary>
    /// Contains information about a lock returned by <see cref="ILock.LockAsync"/>.
    /// </summary>
    public class LockResult
    {
        /// <summary>
        /// Creates a new instance of the <see cref="LockResult"/> class.
        /// </summary>
        /// <param name="token">A lock token.</param>
        /// <param name="timeOut">Adjusted lock time out.</param>
        public LockResult(string token, TimeSpan timeOut)
        {
            // The result holds the token and the time-out the storage actually granted, which may
            // differ from the time-out the client asked for.
            Token = token;
            TimeOut = timeOut;
        }

        /// <summary>
        /// Gets or sets a lock token.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets a lock time out.
        /// </summary>
        public TimeSpan TimeOut { get; set; }
    }
}
