using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server
{
	/// <summary>
	///		Provides interface for webdav folders locking and creation for not
	///		existing resources with locking.
	///	</summary>
	/// <preliminary/>
	public interface IFolderLock : ILock
	{
		/// <summary>
		///		Creates a lock-null resource to hold locks until resource will be 
		///		created.
		/// </summary>
        /// <param name="newItemName">Name of a lock-null resource item.</param>
		/// <param name="lockInfo">Lock to create</param>
		WebDAVResponse	CreateLockNull(string newItemName, ref LockInfo lockInfo);
	}
}
