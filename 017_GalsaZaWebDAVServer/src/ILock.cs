using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server
{
	/// <summary>
	///		Provides interface for locking webdav resources.
	/// </summary>
	/// <preliminary/>
	public interface ILock
	{
		#region ILock Members

		/// <summary>
		///		Returns a list of currently active locks.
		///	</summary>
		LockInfo[]			ActiveLocks		{ get; }

        /// <summary>
        /// Locks resource.
        /// </summary>
        /// <param name="lockInfo">Lock information to be applied.</param>
        /// <returns>Status WebDAVResponse.OK if successed, WebDAVResponse.Locked if lock
        /// cannot be applied because of other existing locks intersection, WebDAVResponse.Conflict or
        /// WebDAVResponse.Forbidden in other error cases.</returns>
		WebDAVResponse		Lock(
				ref LockInfo	lockInfo);

        /// <summary>
        /// Changes timeout for existing lock.
        /// </summary>
        /// <param name="lockInfo">New lock parameters (timeout, deep etc.).</param>
        /// <returns>Status WebDAVResponse.OK if successed, WebDAVResponse.PreconditionFailed if lock with specified
        /// lockToken does not exists or WebDAVResponse.Forbidden if other reason.</returns>
        WebDAVResponse		RefreshLock(
				ref LockInfo	lockInfo);
        /// <summary>
        /// Removes an existing lock from resource.
        /// </summary>
        /// <param name="lockToken">Lock token for lock that should be removed.</param>
        /// <returns>Status WebDAVResponse.OK if successed, WebDAVResponse.PreconditionFailed if lock with specified
        /// lockToken does not exists or WebDAVResponse.Forbidden if other reason.</returns>
		WebDAVResponse		Unlock(
			string lockToken);

		#endregion
	}
}
