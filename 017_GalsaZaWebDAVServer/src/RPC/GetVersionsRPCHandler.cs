using System;

namespace GalsaZa.WebDAV.Server.RPC
{
    /// <summary>
    /// Handles dispatcher RPC GetVersions request.
    /// </summary>
    internal class GetVersionsRPCHandler : BaseRPCHandler
    {
        /// <summary>
        /// Initializes a new instance of the GetVersionsRPCHandler class.
        /// </summary>
        internal GetVersionsRPCHandler(Engine engine, string content) : base(engine, content)
        {
        }

        /// <summary>
        /// Handles dispatcher RPC GetVersions request.
        /// </summary>
        public override void ProcessRequest(Request request, IResponse response, IHierarchyItem hItem)
        {
            base.ProcessRequest(request, response, hItem);

            SetStatus(200, "OK");

            AddHeader("Content-Type", "text/xml; charset=utf-8");

            // A missing fileName gives 400 and a name the engine cannot resolve gives 404. Both
            // throw after the 200 status and header above were set.
            string requestedHierarchyItem = GetRequestedValueFromSoap("//s:fileName");

            if (requestedHierarchyItem != null)
            {
                IHierarchyItem foundResource = engine.GetHierarchyItem(requestedHierarchyItem);

                if (foundResource == null)
                {// resource does not exist
                    throw new DavException(404, "Not Found");
                }

                StartSoapResponse();

                xmlWriter.WriteStartElement("GetVersionsResponse", "http://schemas.microsoft.com/sharepoint/soap/");
                // Both elements stay open here. WriteVersionsInfo writes inside GetVersionsResult
                // before EndSoapResponse runs.
                xmlWriter.WriteStartElement("GetVersionsResult");

                WriteVersionsInfo(foundResource as IResource);

                EndSoapResponse();

                return;
            }
            else
                throw new DavException(400, "Bad Request"); 

        }
    }
}
