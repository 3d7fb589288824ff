using System;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using System.IO;

using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.WebDAV.Server.Impl.Handler.Util;
using GalsaZa.WebDAV.Server.Impl.ResumableUpload;
using GalsaZa.WebDAV.Server.Class1;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// PUT method handler. Called when client uploads a file on the server.
    /// </summary>
    [MethodHandler("PUT")]
    internal class PutDavHandler : BaseUploadHandler
    {
        /// <summary>
        /// Checks if request input stream must be written to log.
        /// Disable to improve performance.
        /// </summary>
        public override bool EnableInputDebugLogging
        {
            get { return false; }
        }

        /// <summary>
        /// Returns true if item is a file, a folder or doesn't exist.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            // Folders are accepted here. ProcessFileUploadAsync is left to decide what a PUT on a
            // folder URL does.
            return (item is IContent || item == null) || (item is IFolder);
        }

        /// <summary>
        /// Creates a new file or folder from PUT request.
        /// If the URL denotes an already existing resource, the state of that resource MAY be altered by the submitted information.
        /// </summary>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
                return;

            // Overwrite is checked only for an existing target, so creating a new item never needs
            // the Overwrite header.
            if (item != null)
                RequireOverwrite(context.Request.GetOverwrite());

            BaseUploadHandler.IUploadItemInfo itemInfo = new ItemInfo(context);

            // Item is reassigned because a new file may be created; the ETag and resource id
            // headers must describe the stored item, not the null passed in.
            item = await ProcessFileUploadAsync(item, itemInfo, context);

            // Write resource id and ETag.
            HeaderUtil.WriteEtag(context, item);
            HeaderUtil.WriteResourceId(context, item);
        }

        /// <summary>
        /// Return item data for new file from PUT request.
        /// </summary>
        private class ItemInfo : BaseUploadHandler.IUploadItemInfo
        {
            private readonly ContextAsync<IHierarchyItem> context;
            private readonly Stream stream;

            public ItemInfo(ContextAsync<IHierarchyItem> context)
            {
                this.context = context;
                // The wrapper is built once per request and receives the declared Content-Length,
                // so each Stream read returns this same instance.
                stream = new UploadStreamWrapper(context.Request.InputStream, context.Request.ContentLength);
            }


            public async Task<IItemCollection> GetParentAsync()
            {
                return await UrlUtil.GetParentItemByUrlAsync(context, context.Request.GetRequestPath());
            }

            public string Name
            {
                get
                {
                    return UrlUtil.GetItemNameByUrl(context, context.Request.GetRequestPath());
                }
            }

            public Stream Stream
            {
                get
                {
                    return stream;
                }
            }

            public string ContentType
            {
                get
                {
                    return context.Request.ContentType;
                }
            }

            public long ContentLength
            {
                get
                {
                    return context.Request.ContentLength;
                }
            }
        }

        /// <summary>
        /// Called when need to write file data (content).
        /// </summary>
        /// <param name="request">Request to get header info from.</param>
        /// <param name="file">File</param>
        protected override async Task<Boolean> UpdateFileDataAsync(RequestAsync request, IContent file, Stream inputStream, long contentLength, string contentType)
        {
            ContentRange range = request.GetContentRange();

            // With Content-Range this is a partial upload; the result reports whether the whole
            // file is now complete, not only this chunk.
            if (range != null)
            {
                bool entireStreamWritten = await file.WriteAsync(inputStream, contentType, range.Start, range.Length);
                // Complete only when this chunk ends at the last byte of the total. For example,
                // bytes 900-999 of 1000 give End 999 == 1000 - 1.
                return entireStreamWritten && range.End == range.Length - 1;
            }
            else
            {
                // We don't need to check for entire stream written, as we already have correct Content-Length,
                // and server won't receive more than declared amount of data due to TCP-IP size limitation.
                return await file.WriteAsync(inputStream, request.ContentType, 0, request.ContentLength);
            }
        }
    }
}
