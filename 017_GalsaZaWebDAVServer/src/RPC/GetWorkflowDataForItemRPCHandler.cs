/*
 * Answers the dispatcher's GetWorkflowDataForItem call with a redirect instead of data: status 302
 * Found, a Location header pointing to an error page whose text says the workflow service file
 * does not exist, and a short HTML body with the same link.
 */
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;
using System;

namespace GalsaZa.WebDAV.Server.Impl.RPCHandlers
{
    /// <summary>
    /// Handles dispatcher RPC GetWrokflowDataForItem request.
    /// </summary>
    internal class GetWorkflowDataForItemRPCHandler : BaseRPCHandler
    {
        /// <summary>
        /// Initializes a new instance of the GetWorkflowDataForItemRPCHandler class.
        /// </summary>
        internal GetWorkflowDataForItemRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content)
            : base(engine, context, content)
        {
        }

        /// <summary>
        /// Handles dispatcher RPC GetWrokflowDataForItem request.
        /// </summary>
        public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
        {
            await base.ProcessRequestAsync(context, hItem);

            // 302 together with the Location header below is what makes clients follow the
            // redirect.
            await context.SetStatusAsync(DavStatus.FOUND);

            context.Response.AddHeader("Location", "http://intranet.example:118/_layouts/1033/error.aspx?ErrorText=The%20file%20%27%2F%5Fvti%5Fbin%2Fworkflow%2Easmx%27%20does%20not%20exist%2E");

            context.Response.AddHeader("Content-Type", "text/html");

            // Fallback HTML for clients that do not follow the redirect automatically; its link is
            // the same as the Location value.
            await SetResponseBody("<html><head><title>Object moved</title></head><body>\r\n<h2>Object moved to <a href=\"http://intranet.example:118/_layouts/1033/error.aspx?ErrorText=The%20file%20%27%2F%5Fvti%5Fbin%2Fworkflow%2Easmx%27%20does%20not%20exist%2E\">here</a>.</h2>\r\n</body></html>");

        }
    }
}
