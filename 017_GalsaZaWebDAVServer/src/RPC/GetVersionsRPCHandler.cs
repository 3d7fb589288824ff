/*
 * Answers the dispatcher's GetVersions call. It reads the fileName value from the SOAP request,
 * resolves it to a hierarchy item and writes a SOAP GetVersionsResponse whose GetVersionsResult
 * holds that item's version information. A request without fileName gets 400, and a name that
 * resolves to no item gets 404.
 */
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;
using System;
using GalsaZa.WebDAV.Server.Class1;

namespace GalsaZa.WebDAV.Server.Impl.RPCHandlers
{
    /// <summary>
    /// Handles dispatcher RPC GetVersions request.
    /// </summary>
    internal class GetVersionsRPCHandler : BaseRPCHandler
    {
        /// <summary>
        /// Initializes a new instance of the GetVersionsRPCHandler class.
        /// </summary>
        internal GetVersionsRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content) : base(engine, context, content)
        {
        }

        /// <summary>
        /// Handles dispatcher RPC GetVersions request.
        /// </summary>
        public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
        {
            await base.ProcessRequestAsync(context, hItem);

            await context.SetStatusAsync(DavStatus.OK);

            context.Response.AddHeader("Content-Type", "text/xml; charset=utf-8");

            // The "//" path finds fileName at any depth of the SOAP body; a null result means the
            // element is absent.
            string requestedHierarchyItem = GetRequestedValueFromSoap("//s:fileName");

            if (requestedHierarchyItem != null)
            {
                IHierarchyItem foundResource = await context.GetHierarchyItemAsync(requestedHierarchyItem);

                if (foundResource == null)
                {// resource does not exist
                    // A name that resolves to nothing gets 404.
                    throw new DavException("Not Found", DavStatus.NOT_FOUND);
                }

                // The envelope is only started once the item is known, so the 404 case writes no
                // SOAP body.
                await StartSoapResponseAsync();

                await xmlWriter.WriteStartElementAsync(null, "GetVersionsResponse", "http://schemas.microsoft.com/sharepoint/soap/");
                // A null namespace puts this element in the default namespace its parent declared,
                // with no xmlns attribute of its own.
                await xmlWriter.WriteStartElementAsync(null, "GetVersionsResult", null);

                // Cast with "as", so an item that is not an IFile arrives as null.
                await WriteVersionsInfoAsync(foundResource as IFile);

                // The two elements opened above are left open in this method up to this call.
                await EndSoapResponseAsync();

                return;
            }
            else
                throw new DavException("Bad Request", DavStatus.BAD_REQUEST); 

        }
    }
}
