/*
 * Answers the dispatcher's WebUrlFromPageUrl call with a SOAP response whose result is always the
 * host of the current request, whatever page URL was asked about.
 */
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;
using System;

namespace GalsaZa.WebDAV.Server.Impl.RPCHandlers
{
    /// <summary>
    /// Handles dispatcher RPC WebUelFromPageUrl request.
    /// </summary>
    internal class WebUrlFromPageUrlRPCHandler : BaseRPCHandler
    {
        /// <summary>
        /// Initializes a new instance of the WebUrlFromPageUrlRPCHandler class.
        /// </summary>
        internal WebUrlFromPageUrlRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content) : base(engine, context, content)
        {
        }

        /// <summary>
        /// Handles dispatcher RPC WebUelFromPageUrl request.
        /// </summary>
        public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
        {
            await base.ProcessRequestAsync(context, hItem);

            await context.SetStatusAsync(DavStatus.OK);

            context.Response.AddHeader("Content-Type", "text/xml; charset=utf-8");

            // Starts the SOAP envelope, inside which the response element below is written.
            await StartSoapResponseAsync();

            await xmlWriter.WriteStartElementAsync(null, "WebUrlFromPageUrlResponse", "http://schemas.microsoft.com/sharepoint/soap/");

            // The null namespace places the result in the default namespace declared by
            // WebUrlFromPageUrlResponse; its text is RequestHost from the base handler.
            await xmlWriter.WriteElementStringAsync(null, "WebUrlFromPageUrlResult", null, base.RequestHost);

            await EndSoapResponseAsync();

        }
    }
}
