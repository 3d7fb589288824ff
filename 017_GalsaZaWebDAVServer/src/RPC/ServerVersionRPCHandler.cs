/*
 * Answers a server-version RPC with a fixed HTML-formatted packet. The only part that varies per
 * request is MethodAndVersion; the version and source-control fields are constants.
 */
using System;
using System.Threading.Tasks;

using GalsaZa.WebDAV.Server.Impl.RPCHandlers;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.RPC
{
    /// <summary>
    /// This class represents the <see cref="BaseRPCHandler"/>
    /// used to process Server Version requests.
    /// </summary>
    /// <exclude/>
    internal class ServerVersionRPCHandler : BaseRPCHandler
    {
        internal ServerVersionRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content)
            : base(engine, context, content)
        {
        }

        /// <exclude/>
        public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
        {
            await base.ProcessRequestAsync(context,hItem);

            await context.SetStatusAsync(DavStatus.OK);
            // The packet is sent as application/x-vermeer-rpc even though its body is HTML.
            context.Response.AddHeader("Content-Type", "application/x-vermeer-rpc");

            // Lines end in CRLF and the p and li tags are left unclosed, exactly as the packet
            // text is laid out.
            await SetResponseBody(
                "<html><head><title>vermeer RPC packet</title></head>\r\n" +
                "<body>\r\n" +
                "<p>" + MethodAndVersion + "\r\n" +
                "<p>server version=\r\n" +
                "<ul>\r\n" +
                "<li>major ver=12\r\n" +
                "<li>minor ver=0\r\n" +
                "<li>phase ver=0\r\n" +
                "<li>ver incr=6039\r\n" +
                "</ul>\r\n" +
                "<p>source control=1\r\n" +
                "</body>\r\n" +
                "</html>\r\n");
        }
	}
}
