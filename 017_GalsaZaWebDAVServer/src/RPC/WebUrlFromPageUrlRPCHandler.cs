using System;
using GalsaZa.WebDAV.Server.Paging;
using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server.RPC
{
    /// <summary>
    /// Handles dispatcher RPC WebUelFromPageUrl request.
    /// </summary>
    internal class WebUrlFromPageUrlRPCHandler : BaseRPCHandler
    {
        /// <summary>
        /// Initializes a new instance of the WebUrlFromPageUrlRPCHandler class.
        /// </summary>
        internal WebUrlFromPageUrlRPCHandler(Engine engine, string content) : base(engine, content)
        {
        }

        /// <summary>
        /// Handles dispatcher RPC WebUelFromPageUrl request.
        /// </summary>
        public override void ProcessRequest(Request request, IResponse response, IHierarchyItem hItem)
        {
            base.ProcessRequest(request, response, hItem);

            SetStatus(200, "OK");

            AddHeader("Content-Type", "text/xml; charset=utf-8");

            StartSoapResponse();

            // The answer is base.RequestHost whatever page URL the request names; the SOAP content
            // is not read.
            xmlWriter.WriteStartElement("WebUrlFromPageUrlResponse", "http://schemas.microsoft.com/sharepoint/soap/");

            xmlWriter.WriteElementString("WebUrlFromPageUrlResult", base.RequestHost);

            // The response element opened above is not closed here and is still open when
            // EndSoapResponse runs.
            EndSoapResponse();

        }
    }
}
