using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;
using System;

using GalsaZa.WebDAV.Server;

namespace GalsaZa.WebDAV.Server.Impl.RPCHandlers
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
		internal UrlToWebUrlRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content) : base(engine, context, content) { }

		#region Overrides

		/// <summary>
		/// Handles the specific request.
		/// </summary>
		/// <param name="request">Request object.</param>
		/// <param name="response">RPC response object.</param>
		/// <param name="hItem">Hierarchy item, the request applies to.</param>
		public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
		{
			// Call the base class' method first to initialize RPC issuer properties (Issuer, Username, LogonName).
			await base.ProcessRequestAsync(context, hItem);

			// Replies with a fixed web root of "/" and hands the requested url back as the file
			// path, so any url maps onto the single root web.
			await context.SetStatusAsync(DavStatus.OK);
			// The client reads this reply as an RPC packet only when this content type is set.
			context.Response.AddHeader("Content-Type", "application/x-vermeer-rpc");
			// The url parameter is trimmed of leading and trailing slashes and HTML-encoded, so
			// "/docs/a.doc/" becomes "docs/a.doc" and markup cannot break the packet.
			await SetResponseBody("<html><head><title>vermeer RPC packet</title></head>\r\n" +
						"<body>\r\n" +
						"<p>" + MethodAndVersion + "\r\n" +
						"<p>webUrl=/\r\n" +
						"<p>fileUrl=" + System.Net.WebUtility.HtmlEncode(Param("url").Trim('/')) + "\r\n" +
						"</body>\r\n" +
						"</html>\r\n");
		}

		#endregion

	}

	#endregion
}
