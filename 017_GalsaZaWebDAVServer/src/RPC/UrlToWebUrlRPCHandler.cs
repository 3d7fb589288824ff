using System;

using GalsaZa.WebDAV;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Extensions;
using GalsaZa.WebDAV.Server.Publishing;
using GalsaZa.WebDAV.Server.Response;
using GalsaZa.WebDAV.Server.Search;

namespace GalsaZa.WebDAV.Server.RPC
{
	#region UrlToWebUrlRPCHandler

	/// <summary>
	///		Converts to local path to client url.
	/// </summary>
	internal class UrlToWebUrlRPCHandler : BaseRPCHandler
	{
		/// <summary>
		/// Constructs a new instance of UrlToWebUrl RPC handler.
		/// </summary>
		/// <param name="engine">WebDAVEngine instance that started the current handler.</param>
		/// <param name="content">Content of the RPC request.</param>
		internal UrlToWebUrlRPCHandler(Engine engine, string content) : base(engine, content) { }

		#region Overrides

		/// <summary>
		/// Handles the specific request.
		/// </summary>
		/// <param name="request">Request object.</param>
		/// <param name="response">RPC response object.</param>
		/// <param name="hItem">Hierarchy item, the request applies to.</param>
		public override void ProcessRequest(Request request, IResponse response, IHierarchyItem hItem)
		{
			// Call the base class' method first to initialize RPC issuer properties (Issuer, Username, LogonName).
			base.ProcessRequest(request, response, hItem);

			// Replies with a fixed web root of "/" and hands the requested url back as the file
			// path, so any url maps onto the single root web.
			SetStatus(200, "OK");
			// The client reads this reply as an RPC packet only when this content type is set.
			AddHeader("Content-Type", "application/x-vermeer-rpc");
			// The url parameter is trimmed of leading and trailing slashes and HTML-encoded, so
			// "/docs/a.doc/" becomes "docs/a.doc" and markup cannot break the packet.
			SetResponseBody("<html><head><title>vermeer RPC packet</title></head>\r\n" +
						"<body>\r\n" +
						"<p>" + MethodAndVersion + "\r\n" +
						"<p>webUrl=/\r\n" +
						"<p>fileUrl=" + System.Web.HttpUtility.HtmlEncode(Param("url").Trim('/')) + "\r\n" +
						"</body>\r\n" +
						"</html>\r\n");
		}

		#endregion

	}

	#endregion
}
