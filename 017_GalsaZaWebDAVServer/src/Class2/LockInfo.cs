using System;
using System.Linq;

namespace GalsaZa.WebDAV.Server.Class2
{
    /// <summary>
    /// Stores information about a lock.
    /// </summary>
    public class LockInfo
    {        
        /// <summary>
        /// Initializes a new instance of the <see cref="LockInfo"/> class.
        /// </summary>
        public LockInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LockInfo"/> class.
        /// </summary>
        /// <param name="level">Shared or exclusive lock level.</param>
        /// <param name="isDeep">True if the lock is applied to the item and all its child items.</param>
        /// <param name="token">A lock token.</param>
        /// <param name="timeOut">Lock life time. Time since locking or refreshing the lock.</param>
        /// <param name="owner">Person who created the lock.</param>
        /// <param name="lockRoot">A path to an item that initiated the locking.</param>
        public LockInfo(LockLevel level, bool isDeep, string token, TimeSpan? timeOut, string owner, string lockRoot)
        {
            // Every field is optional; TimeOut may be null, and nothing here checks that the token
            // or path are well formed.
            Token = token;
            Level = level;
            // A null TimeOut means no time-out value is given for the lock.
            TimeOut = timeOut;
            Owner = owner;
            IsDeep = isDeep;
            // For a deep lock, this is the item the lock was applied to, not the child item being
            // reported on.
            LockRoot = lockRoot;
        }

        /// <summary>
        /// Gets or sets a lock token.
        /// </summary>
        public string Token { get; set; }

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
        public TimeSpan? TimeOut { get; set; }

        /// <summary>
        /// Gets or sets a person who created the lock.
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Gets or sets a path to an item that initiated the locking.
        /// </summary>
        /// <remarks>
        /// <para>For infinite depth locks the value must be set to the URL of the resource that 
        /// was originally locked (the resource from which subsequent changes to a child resource take their 
        /// lock information).</para>
        /// </remarks>
        public string LockRoot { get; set; }
    }
}
