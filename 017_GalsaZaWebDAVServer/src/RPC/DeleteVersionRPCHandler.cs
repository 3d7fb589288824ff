/*
 * Handles a SOAP DeleteVersion call. It reads a file name and a version name from the request
 * body, looks up the file's version history and deletes the first version with that name, then
 * writes a SOAP response carrying version information for the file. The base ProcessRequestAsync
 * runs first; StartSoapResponseAsync, the two start elements, WriteVersionsInfoAsync and
 * EndSoapResponseAsync then run in that order to build the body. A missing file name raises 400
 * Bad Request, and an item without a version history raises 409 Conflict.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using GalsaZa.WebDAV.Server.Class1;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Impl.RPCHandlers;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.WebDAV.Server.Search;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.RPC
{
    /// <summary>
    /// This class represents the <see cref="BaseRPCHandler"/>
    /// used to process DeleteVersion commands.
    /// </summary>
    /// <exclude/>
    internal class DeleteVersionRPCHandler : BaseRPCHandler
    {
        internal DeleteVersionRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content)
            : base(engine, context, content)
        {
        }

        /// <exclude/>
        public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
        {
            await base.ProcessRequestAsync(context, hItem);

            // Status and content type are set before the request is validated, so they are already
            // in place when one of the exceptions below is thrown.
            await context.SetStatusAsync(DavStatus.OK);
            context.Response.AddHeader("Content-Type", "text/xml; charset=utf-8");

            // Reads the file name with an XPath query over the SOAP body; null means the element
            // was absent.
            string fileNameRequested = GetRequestedValueFromSoap("//s:fileName");

            if (fileNameRequested != null)
            {
                IHierarchyItem item = await context.GetHierarchyItemAsync(fileNameRequested);

                IVersionableItem verItem = item as IVersionableItem;

                // Only items that implement IVersionableItem and have a version history can be
                // handled.
                if ((verItem!=null)&&(verItem.VersionHistory != null))
                {
                    string versionToDelete = GetRequestedValueFromSoap("//s:fileVersion");

                    // Asks for the version set with an empty property list.
                    IEnumerable<IVersion> versions = await verItem.VersionHistory.GetVersionSetAsync(new PropertyName[0]);
                    foreach (IVersion version in versions)
                    {
                        // Only the first version with a matching name is deleted. If none matches,
                        // or fileVersion is absent and versionToDelete is null, nothing is deleted
                        // and the response is still written.
                        if (version.VersionName == versionToDelete)
                        {
                            // DeleteAsync receives a new MultistatusException; the handler does
                            // not read it after the call, so the reply is the same whether or not
                            // it was filled.
                            MultistatusException mex = new MultistatusException();
                            await ((IHierarchyItem)version).DeleteAsync(mex);
                            break;
                        }
                    }

                    await StartSoapResponseAsync();

                    await xmlWriter.WriteStartElementAsync(null, "DeleteVersionResponse", "http://schemas.microsoft.com/sharepoint/soap/");
                    await xmlWriter.WriteStartElementAsync(null, "DeleteVersionResult", null);

                    // Written after the delete so the reply reflects it; item as IFile passes null
                    // for items that are not files.
                    await WriteVersionsInfoAsync(item as IFile);

                    await EndSoapResponseAsync();
                }
                else
                {
                    // Items that are not versionable, or have no version history, raise a
                    // DavException with 409 Conflict.
                    throw new DavException("Item must be under version control", DavStatus.CONFLICT);
                }
            }
            else
            {
                throw new DavException("Filename must be specified.", DavStatus.BAD_REQUEST);
            }
        }
    }
}
