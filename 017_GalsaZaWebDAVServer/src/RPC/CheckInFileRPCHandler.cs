/*
 * Handles a SOAP check-in request. It reads the page URL and comment from the request body and
 * checks the addressed item in if it is versionable and checked out. It then answers with a
 * CheckInFileResponse whose result is true or false.
 */
using System;

using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Results;
using GalsaZa.WebDAV.Server.Properties;
using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server.RPC
{
    internal class CheckInFileRPCHandler : BaseRPCHandler
    {
        internal CheckInFileRPCHandler(Engine engine, string content)
            : base(engine, content) { }

        public override void ProcessRequest(Request request, IResponse response, IHierarchyItem hItem)
        {
            base.ProcessRequest(request, response, hItem);

            // The HTTP status is 200 in every case, and success or failure is carried only in the
            // SOAP result element.
            SetStatus(200, "OK");
            AddHeader("Content-Type", "text/xml; charset=utf-8");

            string pageUrl = GetRequestedValueFromSoap("//s:pageUrl");
            string comment = GetRequestedValueFromSoap("//s:comment");

            IHierarchyItem item = engine.GetHierarchyItem(Decode(pageUrl));
            IVersionableItem itemVersionable = item as IVersionableItem;
            // Conflict is the default, so a versionable item that is not checked out gives false.
            // An item that is not versionable, including a null lookup result, gives true.
            WebDAVResponse cstat = new ConflictResponse();
            if (itemVersionable == null)
                cstat = new OkResponse();
            else if (itemVersionable.CheckedOut)
            {
                itemVersionable.Comment = comment;
                cstat = itemVersionable.CheckIn(out pageUrl);
            }

            bool result = cstat.IsSuccess;

            StartSoapResponse();
            xmlWriter.WriteStartElement("CheckInFileResponse", "http://schemas.microsoft.com/sharepoint/soap/");
            // Lower-casing the boolean gives the literal text "true" or "false" in the XML.
            xmlWriter.WriteElementString("CheckInFileResult", result.ToString().ToLower());
            EndSoapResponse();
        }
    }
}
