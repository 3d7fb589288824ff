using GalsaZa.WebDAV;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Extensions;
using GalsaZa.WebDAV.Server.Search;
using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server
{
	/// <summary>
	///		Provides method to process WebDAV request by WebDAVEngine.
	///	</summary>
	public interface IMethodHandler
	{
		/// <summary>
		/// Process WebDAV request.
		/// </summary>
		/// <param name="request">Request object.</param>
		/// <param name="response">Response object.</param>
		/// <param name="item">Hierarchy item that applies to given webdav method.</param>
		void ProcessRequest(Request request, IResponse response, IHierarchyItem item);
	}
}
