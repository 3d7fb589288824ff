using System;

namespace GalsaZa.WebDAV.Server.RPC
{
    /// <summary>
    /// Handles dispatcher RPC GetWrokflowDataForItem request.
    /// </summary>
    internal class GetWorkflowDataForItemRPCHandler : BaseRPCHandler
    {
        /// <summary>
        /// Initializes a new instance of the GetWorkflowDataForItemRPCHandler class.
        /// </summary>
        internal GetWorkflowDataForItemRPCHandler(Engine engine, string content)
            : base(engine, content)
        {
        }

        /// <summary>
        /// Handles dispatcher RPC GetWrokflowDataForItem request.
        /// </summary>
        public override void ProcessRequest(Request request, IResponse response, IHierarchyItem hItem)
        {
            base.ProcessRequest(request, response, hItem);

            // Every request gets the same 302 redirect; the request content and the item are not
            // read.
            SetStatus(302, "Found");

            AddHeader("Location", "http://intranet.example:118/_layouts/1033/error.aspx?ErrorText=The%20file%20%27%2F%5Fvti%5Fbin%2Fworkflow%2Easmx%27%20does%20not%20exist%2E");

            AddHeader("Content-Type", "text/html");

            // The body repeats the Location URL as a link, so change both together to keep them
            // equal.
            SetResponseBody("<html><head><title>Object moved</title></head><body>\r\n<h2>Object moved to <a href=\"http://intranet.example:118/_layouts/1033/error.aspx?ErrorText=The%20file%20%27%2F%5Fvti%5Fbin%2Fworkflow%2Easmx%27%20does%20not%20exist%2E\">here</a>.</h2>\r\n</body></html>");

        }
    }
}
