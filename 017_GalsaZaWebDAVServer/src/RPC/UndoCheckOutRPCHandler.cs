using System;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Response;



namespace GalsaZa.WebDAV.Server.RPC
{
    ///<summary>
    ///RPC Handler for "UndoCheckOut" RPC method.
    ///</summary>
    ///http://msdn.microsoft.com/en-us/library/office/ms679239(aspx#_1_1_4_1_37
    ///http://www.codeproject.com/Articles/24951/SharePoint-Web-Services-and-WebDAV#_Toc198096152 (not easy to parse)
    class UndoCheckOutRPCHandler : BaseRPCHandler
    {
        #region BaseRPCHandler Members

        /// <summary>
        /// Creates new instance of the handler.
        /// </summary>
        /// <param name="engine">WebDAV engine.</param>
        /// <param name="content">Request body.</param>
        internal UndoCheckOutRPCHandler(Engine engine, string content)
            : base(engine, content)
        {
        }

        /// <summary>
        /// Process request. Use <see cref="Engine.Request"/>,
        /// <see cref="Folder.Response"/>, <see cref="Resource.Response"/> to get information about processing request.
        /// </summary>
        /// <example>
        /// Handle SOAP POST METHOD.
        /// </example>
        /// <seealso cref="IVersionableItem.UnCheckOut()"/>

        public override void ProcessRequest(Request request, IResponse response, IHierarchyItem hItem)
        {
            // Must run before GetRequestedValueFromSoap, StartSoapResponse and xmlWriter are used.
            base.ProcessRequest(request, response, hItem);

            bool succeeded;
            WebDAVResponse resp;

            // The HTTP status is always 200. Success or failure is carried only in the
            // UndoCheckOutResult element.
            SetStatus(HttpStatus.OK, "OK");
            AddHeader("Content-Type", "text/xml; charset=utf-8");

            string url = GetRequestedValueFromSoap("//s:pageUrl");

            // The pageUrl from the SOAP body is decoded before lookup. If nothing is found, item
            // is null and the request takes the "not versionable" branch, which reports true.
            IHierarchyItem item = engine.GetHierarchyItem(Decode(url));

            IVersionableItem versionableItem;
            if ((versionableItem = item as IVersionableItem) == null)
            {   //Not versionable - just return true.
                resp = new OkResponse();
            }
            else if (!versionableItem.CheckedOut)
            {
                // Undoing a check-out on an item that isn't checked out is treated as a failure,
                // so the result is "false".
                resp = new ConflictResponse();//no info returned here:
                                              //https://www.microsoft.com/en-us/openspecifications/ms-wdvmoduse/716a93ea-9c55-4db7-afdf-f5c5b3e052be?uid=MS-CPRC-6318&topicId=669c0c8e-137b-4b75-8c18-e0b7aa1a7c7f
            }
            else
            {
                resp = versionableItem.UnCheckOut();
            }
            succeeded = resp.IsSuccess;

            //Response will be formatted well, but RPC Client just ignores it:
            //https://www.microsoft.com/en-us/openspecifications/ms-wdvmoduse/402ee46b-1d03-4199-8610-300b616c7c59?uid=MS-CPRC-6469&topicId=77655f2d-642f-4230-afc9-bf35ace224c9
            StartSoapResponse();

            xmlWriter.WriteStartElement("UndoCheckOutResponse", "http://schemas.microsoft.com/sharepoint/soap/");
            // The bool is lower-cased to "true" or "false" because bool.ToString gives "True" or
            // "False".
            xmlWriter.WriteElementString("UndoCheckOutResult", succeeded.ToString().ToLower());

            EndSoapResponse();
        }

        #endregion
    }
}
