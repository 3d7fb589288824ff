using System;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Impl.Multistatus;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// Base class for handlers that accept uploads: PUT, MKCOL.
    /// </summary>
    internal abstract class BaseUploadHandler : BaseDavHandler
    {
        /// <summary>
        /// Abstract upload item information wrapper.
        /// </summary>
        protected interface IUploadItemInfo
        {
            Task<IItemCollection> GetParentAsync();
            string Name { get; }
            Stream Stream { get; }
            string ContentType { get; }
            long ContentLength { get; }
        }

        /// <summary>
        /// Optionally updates data of the existing file item.
        /// </summary>
        /// <param name="request">Request object to get additional request parameters.</param>
        /// <param name="file">File to update.</param>
        /// <param name="inputStream">Stream to read as request body.</param>
        /// <param name="length">Length of the request body in characters.</param>
        /// <param name="contentType">Content type of the request.</param>
        /// <returns>True if uploaded file was complete and false id the file was partial
        /// (we do not know the lenght and will get additional chunks).</returns>
        /// <exception cref="DavException">Throw DavException to return an error to WebDAV client.</exception>
        protected abstract Task<bool> UpdateFileDataAsync(RequestAsync request, IContent file,
            Stream inputStream, long length, string contentType);

        /// <summary>
        /// Processes file upload for PUT query
        /// </summary>
        /// <param name="item">Item to process, can be null.</param>
        /// <param name="itemInfo">Information about uploading item.</param>
        /// <param name="context">Context object with request processing data and settings.</param>
        /// <returns>If item is created, updates response and returns newly created item,
        /// otherwise updates common properties of provided item and returns it.</returns>
        /// <remarks>If resulting item implements IVersionableItem, checks it in if necessary.</remarks>
        protected async Task<IHierarchyItem> ProcessFileUploadAsync(IHierarchyItem item, IUploadItemInfo itemInfo,
            ContextAsync<IHierarchyItem> context)
        {
            var verItem = item as DeltaV.IVersionableItem;
            var contentItem = item as IContent;

            // A null item means nothing exists at the target, so a new file is created and 201 is
            // returned; existing items are updated with 200.
            if (item == null)
            {
                item = await createNewFileAsync(itemInfo, context);
                await context.SetStatusAsync(DavStatus.CREATED);
            }
            else if (verItem != null)
            {
                await ProcessVersionableItemAsync(itemInfo, context, verItem);

                await context.SetStatusAsync(DavStatus.OK);
            }
            else if (contentItem != null)
            {
                await UpdateFileDataAsync(context.Request, contentItem, itemInfo.Stream, itemInfo.ContentLength, itemInfo.ContentType);
                await context.SetStatusAsync(DavStatus.OK);
            }
            else
            {
                // An existing item that is neither versionable nor content, such as a folder,
                // cannot take uploaded data.
                throw new DavException("Updating content of this item is not allowed.",
                    DavStatus.NOT_ALLOWED);
            }

            return item;
        }

        private async Task ProcessVersionableItemAsync(IUploadItemInfo itemInfo, ContextAsync<IHierarchyItem> context, DeltaV.IVersionableItem verItem)
        {
            IContent contentItem = (verItem as IContent);

            // This flag indicates whether current file was just put under version 
            // control in AutoPutUnderVersionControl = true mode. If yes, we need to 
            // update file content with AutoVersionProcessor.
            bool justPutUnderVersionControl = false;

            // Only items not yet versioned are offered auto-versioning; the result depends on the
            // engine setting.
            if (verItem.VersionHistory == null)
                justPutUnderVersionControl = await AutoPutUnderVersionControlAsync(verItem, context);

            // The second test covers items already versioned; the flag covers the case where
            // VersionHistory is not yet visible on the object right after being put under version
            // control.
            if (justPutUnderVersionControl || verItem.VersionHistory != null)
            {
                // Item is already under version control, or we have just put it under version control
                await AutoVersionLogicAsync(context.Request, verItem, itemInfo.Stream, itemInfo.ContentLength, itemInfo.ContentType);
            }
            else if (contentItem != null)
            {
                await UpdateFileDataAsync(context.Request, contentItem, itemInfo.Stream, itemInfo.ContentLength, itemInfo.ContentType);
            }
        }

        /// <summary>
        /// If web dav engine was configured to automatically put each uploaded/updates
        /// item under version control, checks if a given file is already under version
        /// control and if not puts it under version control.
        /// </summary>
        /// <param name="verItem">New file item to put under version control.</param>
        /// <param name="context">Context object with request processing data and settings.</param>
        /// <returns>True is item was put under version control, false otherwise.</returns>
        protected async Task<bool> AutoPutUnderVersionControlAsync(GalsaZa.WebDAV.Server.DeltaV.IVersionableItem verItem, ContextAsync<IHierarchyItem> context)
        {
            // The engine is assumed to be a DavEngineAsync; a different engine type would cause a
            // null reference here.
            if ((context.Engine as DavEngineAsync).AutoPutUnderVersionControl && verItem != null)
            {
                await verItem.PutUnderVersionControlAsync(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Performs logic to automatically version file as per DeltaV specification, if 
        /// new file content was saved.
        /// </summary>
        /// <remarks>Throws exceptions at an attempt to save an incomplete file in non partial mode.</remarks>
        /// <param name="request">Request object to get additional request parameters.</param>
        /// <param name="verItem">New file item to auto-version.</param>
        /// <param name="inputStream">Stream to read as request body.</param>
        /// <param name="contentLength">Length of the request body in characters.</param>
        /// <param name="contentType">Content type of the request.</param>
        protected async Task AutoVersionLogicAsync(RequestAsync request, DeltaV.IVersionableItem verItem,
            Stream inputStream, long contentLength, string contentType)
        {
            IContent file = verItem as IContent;
            // Auto-versioning needs the item to hold content; a versionable item without it is
            // rejected with 412.
            if(file == null)
            {
                throw new DavException("Item must implement IResumableUpload.", DavStatus.PRECONDITION_FAILED);
            }

            bool fileComplete = false;

            // The last delegate reports whether the upload was complete, which the processor reads
            // after the update has run; fileComplete is set only inside the update delegate, so it
            // stays false if the update is never called.
            await AutoVersionProcessor.ProcessAsync(verItem,
                async () => {
                    fileComplete = await UpdateFileDataAsync(request, file,
                        inputStream, contentLength, contentType);
                },
                () =>
                {
                    return fileComplete;
                });
        }

        private async Task<IHierarchyItem> createNewFileAsync(IUploadItemInfo itemInfo, ContextAsync<IHierarchyItem> context)
        {
            string name = itemInfo.Name;
            IHierarchyItem item = null;

            try
            {
                IItemCollection folder = null;

                try
                {
                    folder = await itemInfo.GetParentAsync();
                    RequireParentExists(folder);
                    // The total file size comes from Content-Range when the upload starts with a chunk.
                    ContentRange range = context.Request.GetContentRange();
                    item = await CreateUtil.CreateItemAsync(folder, name, itemInfo.Stream, itemInfo.ContentType, range != null ? range.Length : itemInfo.ContentLength);
                }
                finally
                {
                    // The parent is disposed even when creation throws.
                    DavEngineAsync.DisposeSafe(folder);
                }

                // Only content items are offered to version control; new folders are left as they
                // are.
                if (item is IContent)
                {
                    await putUnderVersionControlAsync(item as IContent, itemInfo.Stream, itemInfo.ContentLength, itemInfo.ContentType, context);
                }

            }
            finally
            {
                // The item is disposed here yet still returned, so callers should only read values
                // already fetched from it.
                DavEngineAsync.DisposeSafe(item);
            }

            return item;
        }

        private async Task putUnderVersionControlAsync(IContent newFile, Stream inputStream, long length, string contentType, ContextAsync<IHierarchyItem> context)
        {
            var verItem = newFile as DeltaV.IVersionableItem;
            if (verItem != null)
            {
                await AutoPutUnderVersionControlAsync(verItem, context);
            }
        }

    }

    /// <summary>
    /// A class that handles CANCELUPLOAD WebDAV method.
    /// </summary>
    [MethodHandler("CANCELUPLOAD")]
    internal class CancelUploadDavHandler : BaseDavHandler
    {
        /// <summary>
        /// Checks if this handler can handle specified node.
        /// </summary>
        /// <param name="item">WebDAV node to check.</param>
        /// <returns>True if this handler can handle specified node, otherwise false.</returns>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is GalsaZa.WebDAV.Server.ResumableUpload.IResumableUpload;
        }

        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            RequireExists(item);

            GalsaZa.WebDAV.Server.ResumableUpload.IResumableUpload resumableItem = RequireItemOfType<GalsaZa.WebDAV.Server.ResumableUpload.IResumableUpload>(item);

            // The upload is cancelled before the version check, so the uncheckout works on the
            // item in its cancelled state.
            await resumableItem.CancelUploadAsync();

            var verItem = item as DeltaV.IVersionableItem;
            if (verItem != null && verItem.VersionHistory != null)
            {
                // Partially uploaded file is already put under version control, although may
                // not be checked out in case of AUTO_CHECKOUT_STAND_ALONE and no checkout on save.
                if (verItem.IsCheckedOut && verItem.IsAutoCheckedOut)
                {
                    // If file was checked out on file upload, we will check it back in to remove it
                    // from version history.
                    await verItem.UnCheckOutAsync();
                }
            }

            await context.SetStatusAsync(DavStatus.OK);
        }
    }

    /// <summary>
    /// A class that handles CHECKIN WebDAV method.
    /// </summary>
    [MethodHandler("CHECKIN")]
    internal class CheckinDavHandler : BaseDavHandler
    {
        /// <summary>
        /// Checks if this handler can handle specified node.
        /// </summary>
        /// <param name="item">WebDAV node to check.</param>
        /// <returns>True if this handler can handle specified node, otherwise false.</returns>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is DeltaV.IVersionableItem;
        }

        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            RequireExists(item);

            DeltaV.IVersionableItem verItem = RequireItemOfType<DeltaV.IVersionableItem>(item);
            RequireUnderVersionControl(verItem);
            RequireCheckedOut(verItem);

            // CheckInAsync returns the path of the new version, which becomes the Location header.
            string location = await verItem.CheckInAsync();

            // Must be Created for collections, as method may apply to a Collection.
            await context.SetStatusAsync(DavStatus.CREATED);
            // Version state changes on each check-in or check-out, so the response must not be
            // cached.
            context.Response.AddHeader("Cache-Control", "no-cache");
            context.Response.AddHeader("Location", UrlUtil.CreateUrl(context.Request, location, context.Engine.UseFullUris));
        }
    }

    /// <summary>
    /// A class that handles CHECKOUT WebDAV method.
    /// </summary>
    [MethodHandler("CHECKOUT")]
    internal class CheckoutDavHandler : BaseDavHandler
    {
        /// <summary>
        /// Checks if this handler can handle specified node.
        /// </summary>
        /// <param name="item">WebDAV node to check.</param>
        /// <returns>True if this handler can handle specified node, otherwise false.</returns>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is DeltaV.IVersionableItem;
        }

        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            RequireExists(item);

            DeltaV.IVersionableItem verItem = RequireItemOfType<DeltaV.IVersionableItem>(item);
            RequireUnderVersionControl(verItem);
            RequireCheckedIn(verItem);

            await verItem.CheckOutAsync(false);

            // Must be OK for collections, as method may apply to a Collection.
            await context.SetStatusAsync(DavStatus.OK);
            context.Response.AddHeader("Cache-Control", "no-cache");
        }
    }

    /// <summary>
    /// A class that handles COPY WebDAV method.
    /// </summary>
    [MethodHandler("COPY")]
    internal class CopyDavHandler : BaseDavHandler
    {
        /// <summary>
        /// Checks if this handler can handle specified node.
        /// </summary>
        /// <param name="item">WebDAV node to check.</param>
        /// <returns>True if this handler can handle specified node, otherwise false.</returns>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        /// <summary>
        /// Called by <see cref="DavEngineAsync" /> to process incoming WebDAV request.
        /// </summary>
        /// <param name="context">Context object.</param>
        /// <param name="srcItem">Source item.</param>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem srcItem)
        {
            // Compared before the If headers, so a copy onto itself fails with 403 whatever the
            // preconditions are.
            if (context.Request.GetDestination() == context.Request.GetRequestPath())
                throw new DavException("Destination cannot be equal to source", DavStatus.FORBIDDEN);
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, srcItem, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            RequireExists(srcItem);

            string dstPath = context.Request.GetDestination();
            string dstName = UrlUtil.GetItemNameByUrl(context, dstPath);

            IItemCollection dstParent = null;
            var ex = new MultistatusException();
            try
            {
                dstParent = await UrlUtil.GetParentItemByUrlAsync(context, dstPath);
                IHierarchyItem dstItem = null;
                try
                {
                    dstItem = await UrlUtil.GetItemByUrlAsync(context, dstPath);
                    // An existing destination is allowed only when Overwrite permits it; otherwise
                    // the copy never starts.
                    if (dstItem != null)
                        RequireOverwrite(context.Request.GetOverwrite());
                }
                finally
                {
                    DavEngineAsync.DisposeSafe(dstItem);
                }

                // Depth infinity copies the whole subtree; any other depth copies only the item
                // itself. Per-item failures are collected in ex instead of being thrown.
                await srcItem.CopyToAsync(dstParent, dstName, context.Request.GetDepth() == Depth.Infinity, ex);
            }
            finally
            {
                DavEngineAsync.DisposeSafe(dstParent);
            }

            // Any collected failure turns the reply into a multistatus report instead of 201.
            if (ex.Response.Responses.Length > 0)
                await ex.RenderAsync(context, srcItem, true);
            else
                await context.SetStatusAsync(DavStatus.CREATED);
        }
    }

    /// <summary>
    /// A class that handles DELETE WebDAV method.
    /// </summary>
    [MethodHandler("DELETE")]
    internal class DeleteDavHandler : BaseDavHandler
    {
        /// <summary>
        /// Checks if this handler can handle specified node.
        /// </summary>
        /// <param name="item">WebDAV node to check.</param>
        /// <returns>True if this handler can handle specified node, otherwise false.</returns>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        /// <summary>
        /// Called by <see cref="DavEngineAsync" /> to process incoming WebDAV request.
        /// </summary>
        /// <param name="context">Context object.</param>
        /// <param name="item">Source item.</param>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            RequireExists(item);

            // Deleting a version history does not remove the file: the versionable item is taken
            // out of version control and stays editable.
            if (item is DeltaV.IHistory versionHistory)
            {
                //Delete current version and make item avalible for normal edit
                var verion = await versionHistory.GetCurrentVersionAsync();
                var verItem = await verion.GetVersionableItemAsync();
                await verItem.PutUnderVersionControlAsync(false);
            }
            else
            {
                // Report about failed deletions to client.
                var mex = new MultistatusException();
                await item.DeleteAsync(mex);
                // If some children failed to delete, the multistatus report replaces 204.
                if (mex.Response.Responses.Any())
                {
                    await mex.RenderAsync(context, item, true);
                    return;
                }
            }

            await context.SetStatusAsync(DavStatus.NO_CONTENT);
        }
    }

    /// <summary>
    /// A class that handles GET WebDAV method.
    /// </summary>
    /// <see href="http://msdn.microsoft.com/en-us/library/aa142960.aspx">GET specification</see>
    [MethodHandler("GET")]
    internal class GetDavHandler : BaseDavHandler
    {
        /// <summary>
        /// Checks if this handler can handle specified node.
        /// </summary>
        /// <param name="item">WebDAV node to check.</param>
        /// <returns>True if this handler can handle specified node, otherwise false.</returns>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        /// <summary>
        /// Output is streamed, not buffered, so large files are not held in memory; debug logging
        /// is off for the same body.
        /// </summary>
        public override bool EnableOutputBuffering
        {
            get { return false; }
        }

        public override bool EnableOutputDebugLogging
        {
            get { return false; }
        }

        /// <summary>
        /// Called by <see cref="DavEngineAsync" /> to process incoming WebDAV request.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="item">Item.</param>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            // A false result means a conditional header already set 304, so only headers are
            // written and no body follows.
            bool returnBody = await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.NOT_MODIFIED);

            // Office discovery requests are answered before the existence check, so they work even
            // when no item exists at the URL.
            if (OfficeUtil.IsOfficeRequest(context.Request))
            {
                await handleOfficeRequestAsync(context, item);
                return;
            }

            RequireExists(item);

            IContent res = item as IContent;
            // Items without content, such as folders, get an empty 200 response with only
            // Last-Modified.
            if (res == null)
            {
                // return nothing
                if (returnBody)
                {
                    await context.SetStatusAsync(DavStatus.OK);
                }
                HeaderUtil.WriteLastModified(context, item);
                context.Response.ContentLength = 0;
                return;
            }

            long resContentLength = res.ContentLength;

            // Default is all bytes.
            long byteStart = 0;
            long? byteEnd = null;

            // For empty or unknown-length content the end stays null, meaning read to the end.
            if (resContentLength > 0)
                byteEnd = resContentLength - 1;

            // Get range requested in the request
            Range range = context.Request.GetRange();

            bool isIfRangeMatches = true;
            if (range != null)
            {
                byteStart = range.Start;
                if (range.End.HasValue)
                    byteEnd = range.End;

                DateTimeFormatInfo dtFormat = new CultureInfo("en-US").DateTimeFormat;

                string ifRangeStr = null;
                context.Request.Headers.TryGetValue("If-Range", out ifRangeStr);
                if (!string.IsNullOrEmpty(ifRangeStr))
                {
                    DateTime? ifRangeDate = null;
                    try
                    {
                        // A value that is not a date is not an error: it is treated as an ETag
                        // below, so the parse failure is swallowed on purpose.
                        ifRangeDate = DateTime.Parse(ifRangeStr, dtFormat).ToUniversalTime();
                    }
                    catch (FormatException)
                    {

                    }

                    if (ifRangeDate != null)
                    {
                        // If we have date in If-Range header
                        // cut the milliseconds portion
                        DateTime resModified = new DateTime(item.Modified.Ticks - item.Modified.Ticks % TimeSpan.TicksPerSecond, item.Modified.Kind);
                        if (resModified > ifRangeDate)
                            isIfRangeMatches = false;
                    }
                    else
                    {
                        // If we have ETag in If-Range header
                        // do not do any conversions to preserve the exact ETag value
                        isIfRangeMatches = HeaderUtil.IfMatches(item, ifRangeStr);
                    }
                    // When If-Range does not match, the whole body is sent with 200 instead of the
                    // requested range, so the start and end are reset to cover the full content,
                    // or left open when the length is zero or unknown.
                    if (!isIfRangeMatches)
                    {
                        // If If-range does not match return all entity body.
                        byteStart = 0;
                        if (resContentLength > 0)
                            byteEnd = resContentLength - 1;
                        else
                            byteEnd = null;
                    }
                }

                // If requested range starts beyond the entity content, the range is not satisfiable.
                if (byteStart >= resContentLength && resContentLength > 0)
                {
                    await context.SetStatusAsync(new DavStatus(416, "Requested Range Not Satisfiable"));
                    returnBody = false;
                }
            }

            // Clamps an end past the content to the last byte. Example: length 100 with range
            // 50-500 becomes 50-99, so the Content-Length is 50.
            if (resContentLength > 0 && byteEnd >= resContentLength)
            {
                // Do not return more then the resource contains.
                byteEnd = resContentLength - 1;
            }

            if (returnBody && context.Engine.CalculateContentLength)
            {
                // Calculate length.
                long cl = -1;
                // Length comes from the inclusive end when one is known, e.g. bytes 10-19 gives
                // 10; otherwise from the total length minus the start. A negative result means the
                // length is unknown and no header is set.
                if (byteEnd != null)
                    cl = (byteEnd.Value + 1) - byteStart;
                else if (resContentLength >= 0)
                    cl = resContentLength - byteStart;

                // Set header only if we know the length
                if (cl >= 0)
                    context.Response.ContentLength = cl;
            }


            // Must be added for all requests.
            context.Response.AddHeader("Accept-Ranges", "bytes");

            if (!returnBody)
            {
                // Already returned an error, just return.
            }
            else if (range == null || !isIfRangeMatches)
            {
                await context.SetStatusAsync(DavStatus.OK);
            }
            else
            {
                // An unknown total length (negative) is written as "*"; an open end is written as
                // an empty string.
                string strContentLength = resContentLength >= 0 ? resContentLength.ToString() : "*";
                string strByteEnd = byteEnd.HasValue ? byteEnd.Value.ToString() : "";


                // Must correspond to the byte range requested in the request
                context.Response.AddHeader("Content-Range",
                    string.Format("bytes {0}-{1}/{2}", byteStart, strByteEnd, strContentLength));

                await context.SetStatusAsync(DavStatus.PARTIAL_CONTENT);
            }

            // Must correspond to the MIME type of the entire entity
            context.Response.ContentType = res.ContentType;

            // Should be set to indicate the last modification on the server
            HeaderUtil.WriteLastModified(context, item);

            // May be set to indicate whether the response has changed
            HeaderUtil.WriteEtag(context, item);

            // Write entity content if necessary.            
            if (returnBody && resContentLength != 0)
            {
                // A value of -1 asks ReadAsync to read to the end of the content when no end byte
                // is known.
                long toRead = -1;
                if (byteEnd != null)
                {
                    toRead = byteEnd.Value - byteStart + 1;
                }
                await res.ReadAsync(context.Response.OutputStream, byteStart, toRead);
            }
        }

        /// <summary>
        /// Handles office specific FrontPage Server Extensions SOAP requests.
        /// </summary>
        /// <param name="context">Context object with request processing data and settings.</param>
        /// <param name="item">Request target item.</param>
        private async Task handleOfficeRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            string content = null;
            using (StreamReader sr = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding))
            {
                content = await sr.ReadToEndAsync();
            }

            // Only the discovery page is served; any other Office request under GET yields 404.
            // The body is read first because the RPC handler takes it as a string.
            if (System.IO.Path.GetFileName(new Uri(new Uri(context.Request.UrlPrefix), context.Request.RawUrl).AbsolutePath) == "_vti_inf.html")
            {
                var rpcHandler = new Impl.RPCHandlers.GetVtiInfRPCHandler(context.Engine as DavEngineAsync, context, content);
                await rpcHandler.ProcessRequestAsync(context, item);
                return;
            }

            throw new DavException("File not found.", DavStatus.NOT_FOUND);
        }
    }

    /// <summary>
    /// A class that handles HEAD WebDAV method.
    /// </summary>
    /// <see href="http://msdn.microsoft.com/en-us/library/aa142958.aspx">HEAD specification</see>
    [MethodHandler("HEAD")]
    internal class HeadDavHandler : BaseDavHandler
    {
        public override bool EnableOutputBuffering
        {
            get { return false; }
        }
        /// <summary>
        /// Checks if this handler can handle specified node.
        /// </summary>
        /// <param name="item">WebDAV node to check.</param>
        /// <returns>True if this handler can handle specified node, otherwise false.</returns>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        /// <summary>
        /// Called by <see cref="DavEngineAsync" /> to process incoming WebDAV request.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="item">Item.</param>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            bool returnBody = await HeaderUtil.ProcessIfHeadersAsync(context, item,
                DavStatus.NOT_MODIFIED);

            RequireExists(item);

            // Must be OK only if status OK or NotModified.
            if (returnBody)
            {
                await context.SetStatusAsync(DavStatus.OK);
            }

            // Get content object.
            IContent res = RequireItemOfType<IContent>(item);

            // Should be set to indicate the last modification on the server.
            context.Response.ContentType = res.ContentType;
            HeaderUtil.WriteLastModified(context, item);

            // May be set to indicate whether the response has changed.
            HeaderUtil.WriteEtag(context, item);

            // Get exact content length.
            long resContentLength = res.ContentLength;

            // Only a known, non-negative length is sent; HEAD never writes a body.
            if ((item is IContent) && (resContentLength >= 0))
            {
                // Should be the exact length of content.
                context.Response.ContentLength = resContentLength;
            }
        }
    }
}
