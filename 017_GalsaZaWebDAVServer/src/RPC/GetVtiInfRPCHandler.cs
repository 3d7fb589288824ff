using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.WebDAV.Server;
using System.Xml.XPath;
using System.Diagnostics;
using System.Net.NetworkInformation;

namespace GalsaZa.WebDAV.Server.Impl.RPCHandlers
{
    /// <summary>
    /// RPC Handler
    /// </summary>
    ///http://msdn.microsoft.com/en-us/library/office/ms679200(v=office.12).aspx#_1_1_4_1_1
    internal class GetVtiInfRPCHandler : BaseRPCHandler
    {
        #region BaseRPCHandler Members

        /// <summary>
        /// Creates new instance of the handler.
        /// </summary>
        /// <param name="engine">WebDAV engine.</param>
        /// <param name="content">Request body.</param>
        internal GetVtiInfRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content)
            : base(engine, context, content)
        {
        }

        /// <summary>
        /// Process request. Use <see cref="Engine.Request"/>,
        /// <see cref="Folder.Response"/>, <see cref="Resource.Response"/> to get information about processing request.
        /// </summary>
        /// <example>
        /// POST http://localhost/_vti_bin/_vti_aut/author.dll called with a message body{http://www.codeproject.com/Articles/24951/SharePoint-Web-Services-and-WebDAV#_Toc198096141}
        /// The server should specify FrontPage configuration information: shtml.dll path and version
        /// </example>
        public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
        {
            // Must run before the status, header and body helpers are used.
            await base.ProcessRequestAsync(context, hItem);
            //<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body><GetVtiInf xmlns="http://schemas.microsoft.com/sharepoint/soap/directory/" /></soap:Body></soap:Envelope>

            await context.SetStatusAsync(DavStatus.OK);
            // This header is always sent along with the configuration comment below.
            context.Response.AddHeader("Public-Extension", "http://schemas.microsoft.com/repl-2");

            // The whole reply is one HTML comment of key="value" lines. The script paths are
            // relative to the site root and have to match the URLs this server routes to its RPC
            // handlers.
            await SetResponseBody("<!-- FrontPage Configuration Information \r\nFPVersion=\"12.0.0.000\"\r\nFPShtmlScriptUrl=\"_vti_bin/shtml.dll/_vti_rpc\"\r\nFPAuthorScriptUrl=\"_vti_bin/_vti_aut/author.dll\"\r\nFPAdminScriptUrl=\"_vti_bin/_vti_adm/admin.dll\"\r\nTPScriptUrl=\"_vti_bin/owssvr.dll\"\r\n-->\r\n");
        }

        #endregion
    }
}
