using GalsaZa.WebDAV;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Extensions;
using GalsaZa.WebDAV.Server.Search;
using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server
{
	/// <summary>
	///		Provides access to WebDAV directory methods for child items create and 
	///		items as a set operations.
	///	</summary>
	///	<preliminary/>
	public interface IFolder : IHierarchyItem
	{
		/// <summary>
		///		Returns immediate children of this folder.
		///	</summary>
		IHierarchyItem[]	Children		{ get; }

		/// <summary>
		///		Creates a new resource inside this folder.
        /// </summary>
        /// <param name="name">Name of a new resource.</param>
		/// <returns>Status of the operation.</returns>
		WebDAVResponse		CreateResource(string name);

		/// <summary>
		///		Creates a new folder inside this folder.
        /// </summary>
        /// <param name="name">Name of a new folder.</param>
        /// <returns>Status of the operation.</returns>
		WebDAVResponse		CreateFolder(string name);
	}
}
