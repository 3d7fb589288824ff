using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;
using System;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.DeltaV;



namespace GalsaZa.WebDAV.Server.Impl.RPCHandlers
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
        internal UndoCheckOutRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content)
            : base(engine, context, content)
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

        public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
        {
            // Must run before GetRequestedValueFromSoap, StartSoapResponse and xmlWriter are used.
            await base.ProcessRequestAsync(context, hItem);

            bool succeeded;

            // The HTTP status is always 200. Success or failure is carried only in the
            // UndoCheckOutResult element.
            await context.SetStatusAsync(DavStatus.OK);
            context.Response.AddHeader("Content-Type", "text/xml; charset=utf-8");

            string url = GetRequestedValueFromSoap("//s:pageUrl");

            // The pageUrl from the SOAP body is decoded before lookup. If nothing is found, item
            // is null and the request takes the "not versionable" branch, which reports true.
            IHierarchyItem item = await context.GetHierarchyItemAsync(Decode(url));

            IVersionableItem versionableItem;
            if ((versionableItem = item as IVersionableItem) == null)
            {   //Not versionable - just return true.
                succeeded = true;
            }
            else if (!versionableItem.IsCheckedOut)
            {
                // Undoing a check-out on an item that isn't checked out is treated as a failure,
                // so the result is "false".
                succeeded = false;//no info returned here:
                                              //https://www.microsoft.com/en-us/openspecifications/ms-wdvmoduse/716a93ea-9c55-4db7-afdf-f5c5b3e052be?uid=MS-CPRC-6318&topicId=669c0c8e-137b-4b75-8c18-e0b7aa1a7c7f
            }
            else
            {
                // A failed uncheckout throws; it is reported as "false" like the conflict above.
                try
                {
                    await versionableItem.UnCheckOutAsync();
                    succeeded = true;
                }
                catch (DavException)
                {
                    succeeded = false;
                }
            }

            //Response will be formatted well, but RPC Client just ignores it:
            //https://www.microsoft.com/en-us/openspecifications/ms-wdvmoduse/402ee46b-1d03-4199-8610-300b616c7c59?uid=MS-CPRC-6469&topicId=77655f2d-642f-4230-afc9-bf35ace224c9
            await StartSoapResponseAsync();

            await xmlWriter.WriteStartElementAsync(null, "UndoCheckOutResponse", "http://schemas.microsoft.com/sharepoint/soap/");
            // The bool is lower-cased to "true" or "false" because bool.ToString gives "True" or
            // "False".
            await xmlWriter.WriteElementStringAsync(null, "UndoCheckOutResult", null, succeeded.ToString().ToLower());

            await EndSoapResponseAsync();
        }

        #endregion
    }
}
