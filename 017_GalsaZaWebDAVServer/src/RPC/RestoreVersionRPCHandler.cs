/*
 * Handles a SOAP RestoreVersion call. It reads a file name and a version name from the request
 * body, finds the first version of that name in the file's version history and updates the item to
 * it, then writes a SOAP response with version information for the file. The base
 * ProcessRequestAsync runs first, and the response is built by StartSoapResponseAsync, two start
 * elements, WriteVersionsInfoAsync and EndSoapResponseAsync, in that order. A missing file name
 * raises 400 Bad Request, and an unversioned item raises 409 Conflict.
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
    /// used to process RestoreVersion commands.
    /// </summary>
    /// <exclude/>
    internal class RestoreVersionRPCHandler : BaseRPCHandler
    {
        internal RestoreVersionRPCHandler(DavEngineAsync engine, ContextAsync<IHierarchyItem> context, string content)
            : base(engine, context, content)
        {
        }

        /// <exclude/>
        public async override Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem hItem)
        {
            await base.ProcessRequestAsync(context, hItem);

            // Status and content type are set before validation, so they are in place when the
            // exceptions below are thrown.
            await context.SetStatusAsync(DavStatus.OK);

            context.Response.AddHeader("Content-Type", "text/xml; charset=utf-8");

            // null here means the request body had no fileName element.
            string fileNameRequested = GetRequestedValueFromSoap("//s:fileName");

            if (fileNameRequested != null)
            {
                IHierarchyItem item = await context.GetHierarchyItemAsync(fileNameRequested);

                IVersionableItem verItem = item as IVersionableItem;

                if ((verItem!=null)&&(verItem.VersionHistory != null))
                {
                    // Despite its name, versionToDelete holds the version to restore.
                    string versionToDelete = GetRequestedValueFromSoap("//s:fileVersion");

                    IEnumerable<IVersion> versions = await verItem.VersionHistory.GetVersionSetAsync(new PropertyName[0]);
                    foreach (IVersion version in versions)
                    {
                        // Only the first matching version is applied; with no match, or no
                        // fileVersion element, the item is left unchanged and the response is
                        // still written.
                        if (version.VersionName == versionToDelete)
                        {
                            // Restores through the versionable item rather than the version, so
                            // the item's content is updated to the chosen version.
                            await verItem.UpdateToVersionAsync(version);
                            break;
                        }
                    }


                    await StartSoapResponseAsync();

                    await xmlWriter.WriteStartElementAsync(null, "RestoreVersionResponse", "http://schemas.microsoft.com/sharepoint/soap/");
                    await xmlWriter.WriteStartElementAsync(null, "RestoreVersionResult", null);

                    // Written after the restore so the reply reflects it; items that are not IFile
                    // pass null.
                    await WriteVersionsInfoAsync(item as IFile);

                    await EndSoapResponseAsync();
                }
                else
                {
                    // Items that are not versionable, or have no version history, raise a
                    // DavException with 409 Conflict.
                    throw new DavException("Item must be under version control.", DavStatus.CONFLICT);
                }
            }
            else
            {
                throw new DavException("File name must be specified.", DavStatus.BAD_REQUEST);
            }
        }

    }
}
