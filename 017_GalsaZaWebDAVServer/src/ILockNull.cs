using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server
{
	/// <summary>
	///		Defines lock null resource to hold locks until resource with the same
	///		name will be created. All PUT operations should check destination name 
	///		for lock null resource.
	/// </summary>
	/// <preliminary/>
	public interface ILockNull : IHierarchyItem, ILock
	{
		/// <summary>
		///		Removes lock null resource and creates a real resource with the same
		///		name.
		/// </summary>
		WebDAVResponse	ConvertToResource();
        /// <summary>
        /// Converts existing null-resource to empty collection.
        /// </summary>
		WebDAVResponse	ConvertToFolder();
	}
}
