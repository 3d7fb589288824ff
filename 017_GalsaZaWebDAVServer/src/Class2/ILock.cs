using GalsaZa.WebDAV.Server.Class1;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Class2
{
    /// <summary>
    /// Provides support for lock and unlocking.
    /// </summary>
    /// <seealso cref="IFolder"/>
    public interface ILock
    {
        /// <summary>
        /// Locks this item.
        /// </summary>
        /// <param name="level">Specifies the lock level.</param>
        /// <param name="isDeep">Indicates if this lock is deep.</param>
        /// <param name="requestedTimeOut">Requested timeout.</param>
        /// <param name="owner">Specifies owner of the lock.</param>
        /// <returns>Corresponds to the state of the lock after the operation.</returns>
        Task<LockResult> LockAsync(LockLevel level, bool isDeep, TimeSpan? requestedTimeOut, string owner);

        /// <summary>
        /// Refresh the lock associated with this item and return a corresponding <see cref="RefreshLockResult"/>.
        /// </summary>
        /// <param name="token">The lock token is used to identify locked resource. Every lock receives a unique lock token that is returned to a client in the Lock-Token header of a response to the
        /// successful lock request. The lock token is later used in If headers to provide proof of a lock when accessing a locked resource.</param>
        /// <param name="requestedTimeOut">Indicates desired period of time after which the lock will automatically be removed.</param>
        /// <returns>The result of the refresh operation.</returns>
        Task<RefreshLockResult> RefreshLockAsync(String token, TimeSpan? requestedTimeOut);

        /// <summary>
        /// Removes a lock identified by the <paramref name="lockToken"/> from the resource.
        /// </summary>
        /// <param name="lockToken">Lock token acquired when the item was locked.</param>
        Task UnlockAsync(string lockToken);

        /// <summary>
        /// Returns all active locks on the resource corresponding to this item.
        /// </summary>
        /// <returns>Array of locks, an empty array is returned if no locks are present.</returns>
        Task<IEnumerable<LockInfo>> GetActiveLocksAsync();
    }
}
