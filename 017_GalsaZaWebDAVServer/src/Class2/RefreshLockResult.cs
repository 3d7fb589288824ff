using System;

namespace GalsaZa.WebDAV.Server.Class2
{
    /// <summary>
    /// Contains lock information returned by <see cref="ILock.RefreshLockAsync"/> method.
    /// </summary>
    public class RefreshLockResult
    {
        /// <summary>
        /// Creates a new instance of the <see cref="RefreshLockResult"/> class.
        /// </summary>
        /// <param name="level">Shared or exclusive lock level.</param>
        /// <param name="isDeep">True if the lock is applied to the item and all its child items.</param>
        /// <param name="timeOut">Adjusted lock time out.</param>
        /// <param name="owner">Person who created the lock.</param>
        public RefreshLockResult(LockLevel level, bool isDeep, TimeSpan timeOut, string owner)            
        {
            // Unlike LockInfo, there is no token here; the client already holds it, and the
            // time-out is required rather than nullable.
            Level = level;
            IsDeep = isDeep;
            TimeOut = timeOut;            
            // Owner is the stored lock owner, reported back to the client after the refresh.
            Owner = owner;
        }

        /// <summary>
        /// Gets or sets a shared or exclusive lock level.
        /// </summary>
        public LockLevel Level { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the lock is applied to the item and all its child items.
        /// </summary>
        public bool IsDeep { get; set; }

        /// <summary>
        /// Gets or sets a lock life time.
        /// </summary>
        /// <remarks>
        /// <para>Time since locking or refreshing the lock.</para> 
        /// </remarks>
        public TimeSpan TimeOut { get; set; }

        /// <summary>
        /// Gets or sets a person who created the lock.
        /// </summary>
        public string Owner { get; set; }
    }
}
