using System.Linq;
using GalsaZa.WebDAV.Server.Impl.Util;
using System.Xml;
using System.Linq.Expressions;
using GalsaZa.WebDAV.Server.Impl.MethodHandlers;
using System.IO;

using GalsaZa.Server;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalsaZa.WebDAV.Server.Impl.ResumableUpload;
using System;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.Impl.Handler.Util;
using GalsaZa.WebDAV.Server.Impl.Multistatus;
using System.Diagnostics;
using GalsaZa.WebDAV.Server.Impl.RPCHandlers;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// This class processes the POST request.
    /// </summary>
    [MethodHandler("POST")]
    internal class PostDavHandler : BaseUploadHandler
    {
        /// <summary>
        /// Determines whether this handler can process specified method.
        /// </summary>
        /// <param name="item">Item that is currently processed.</param>
        /// <returns>Returns true when current method can be processed by this class, otherwise false.</returns>
        public override bool AppliesTo(IHierarchyItem item)
        {
            // POST is accepted only by content items and collections. For a collection, the
            // uploaded file name comes from the form data. For a content item, that item itself is
            // written.
            return item is IContent || item is IItemCollection;
        }

        /// <summary>
        /// Input of this request is not written to the debug log.
        /// </summary>
        public override bool EnableInputDebugLogging => false;

        /// <summary>
        /// Processes the request.
        /// Handler should read client request and set server response.
        /// For processing lock and unlock requests handler may use LockTokenList class that helps to check it lock token. 
        /// Use engine instance that is passed as constructor parameter to write to log file or check the lock token.
        /// </summary>
        /// <param name="context">Context for the current request.</param>
        /// <param name="item">Item that is currently processed.</param>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            // The If-* headers are checked before any body is read. When they fail, the response
            // status has already been set, so nothing else runs.
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            // The multipart upload runs first, and processing ends there. The calendar,
            // office and default branches below do not run after an upload.
            if (isMultipart(context.Request))
            {
                context.Response.ContentType = "application/html";
                await processMultipartRequestAsync(context, item);
                return;
            }

            // The calendar check comes before the office check, so a calendar item never reaches
            // office dispatch, even when the request looks like an office call.
            if (item is IAppleCalendar)
            {
                await processAppleSharingRequestAsync(context, item as IAppleCalendar);
            }
            else if (OfficeUtil.IsOfficeRequest(context.Request))
            {
                // Office calls depend on the engine flag. When the flag is off, the request is
                // rejected with NOT_ALLOWED instead of being answered with OK.
                if (context.Engine.AllowOffice12Versioning)
                {
                    await processRpcRequestAsync(context, item);
                }
                else
                {
                    throw new DavException("Office versioning is disabled.", DavStatus.NOT_ALLOWED);
                }
            }
            else
            {
                // Do nothing.
                await context.SetStatusAsync(DavStatus.OK);
            }
        }

        /// <summary>
        /// Processes the RPC request.
        /// </summary>
        /// <param name="context">Context for the current request.</param>
        /// <param name="item">Item to process request on.</param>
        private async Task processRpcRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            string content;
            // The whole body is read into memory because the dispatch below matches on its raw
            // text.
            using (StreamReader sr = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding))
            {
                content = await sr.ReadToEndAsync();
            }

            DavEngineAsync engine = context.Engine as DavEngineAsync;
            BaseRPCHandler rpcHandler;

            // Form-encoded calls are matched by the prefix of the body. XML calls are matched by
            // an element name anywhere in the body. The first match wins, so a body holding
            // several element names goes to the handler listed earliest.
            if (content.StartsWith("method=server+version"))
            {
                rpcHandler = new RPC.ServerVersionRPCHandler(engine, context, content);
            }
            else if (content.StartsWith("method=url+to+web+url"))
            {
                rpcHandler = new UrlToWebUrlRPCHandler(engine, context, content);
            }
            else if (content.StartsWith("method=open+service"))
            {
                rpcHandler = new OpenServiceRPCHandler(engine, context, content);
            }
            else if (content.StartsWith("method=getDocsMetaInfo"))
            {
                rpcHandler = new GetDocsMetaInfoRPCHandler(engine, context, content);
            }
            else if (content.Contains("<GetVersions "))
            {
                rpcHandler = new GetVersionsRPCHandler(engine, context, content);
            }
            else if (content.Contains("<DeleteVersion "))
            {
                rpcHandler = new RPC.DeleteVersionRPCHandler(engine, context, content);
            }
            else if (content.Contains("<RestoreVersion "))
            {
                rpcHandler = new RPC.RestoreVersionRPCHandler(engine, context, content);
            }
            else if (content.Contains("<CheckOutFile "))
            {
                rpcHandler = new CheckOutFileRPCHandler(engine, context, content);
            }
            else if (content.Contains("<CheckInFile "))
            {
                rpcHandler = new CheckInFileRPCHandler(engine, context, content);
            }
            else if (content.Contains("<UndoCheckOut "))
            {
                rpcHandler = new UndoCheckOutRPCHandler(engine, context, content);
            }
            else if (content.Contains("<WebUrlFromPageUrl "))
            {
                rpcHandler = new WebUrlFromPageUrlRPCHandler(engine, context, content);
            }
            else if (content.Contains("<GetWorkflowDataForItem "))
            {
                rpcHandler = new GetWorkflowDataForItemRPCHandler(engine, context, content);
            }
            else if(content.Contains("<GetDwsMetaData "))
            {
                rpcHandler = new GetDwsRPCHandler(engine, context, content);
            }
            else
            {
                // A body that matches none of the known calls ends the request with
                // NOT_IMPLEMENTED.
                throw new DavException("The request is not supported", DavStatus.NOT_IMPLEMENTED);
            }

            await rpcHandler.ProcessRequestAsync(context, item);
        }

        /// <summary>
        /// Parses multipart/form-data request.
        /// SWFUpload performs HTTP POST one, or a few parts at a time. It sends one part with file 
        /// contents and multiple parts with readonly form data such as the session identifier.
        /// </summary>
        /// <param name="context">Context for the current request.</param>
        /// <param name="item">Item to process request on.</param>
        private async Task processMultipartRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            try
            {
                // The reader splits the body on the request boundary and stays within the declared
                // Content-Length.
                PostReader postReader = new PostReader(
                    context.Request.InputStream,
                    context.Request.GetBoundary(),
                    context.Request.ContentEncoding,
                    context.Request.ContentLength);

                //Read all multipart/form-data request contents
                while (await postReader.MoveNextAsync())
                {
                    // Non-file parts are skipped. Each file part is uploaded as soon as it is
                    // read, so files stored earlier stay stored if a later part fails.
                    if (postReader.IsFile)
                    {
                        await processPostFileAsync(context, item, postReader);
                    }

                }

                // Get URL path from ASP.NET request
                string url = context.Request.GetRequestPath().Replace("?AjaxFileBrowser=True", "");
                //URL includes server and port in case of Microsoft .NET HttpListener
                MultistatusResponseWriter msWriter = new MultistatusResponseWriter(context.Engine, context);

                // One OK entry is written for the request URL, however many files were uploaded.
                // Passing false means no paging total is written.
                await msWriter.StartMultiStatusResponseAsync(false);
                await msWriter.AddStatusResponseAsync(new ItemResponse(UrlUtil.GetPathByUrl(context, url), DavStatus.OK, null, null));
                await msWriter.EndMultiStatusResponseAsync();
            }
            catch (DavException e)
            {
                // A DavException is wrapped into a multistatus error keyed by the request path.
                // Other exception types pass through unchanged.
                MultistatusException mex = new MultistatusException();
                mex.AddInnerException(UrlUtil.GetPathByUrl(context, context.Request.GetRequestPath()), e);

                throw mex;
            }

        }

        /// <summary>
        /// Processes a file received in POST request.
        /// </summary>
        /// <param name="context">Context for the current request</param>
        /// <param name="item">Destination folder on the server.</param>
        /// <param name="postReader">Post reader that contains the file.</param>
        private async Task processPostFileAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, PostReader postReader)
        {

            //request-target is:
            //1. request-target is IItemCollection - file name is taken from Content-Deposition multipart element

                //For example:
                //[POST] /uploads (request context)
                //request-target is /uploads
                //Content-Deposition: form-data; name="Filename"\r\n
                //file  /uploads/Files/file.txt

            //2. specific request-target points to a given file
                //For example:
                //[PUT] /uploads (request context)
                //request-target is /uploads/data.txt
                //Content-Deposition: form-data; name="Filename"\r\n
                //file  /uploads/data.txt

            IHierarchyItem fileToDispose = null;
            // Only items fetched inside this method are disposed here. The incoming item is owned
            // by the caller.
            IItemCollection folderToDispose = null;

            try
            {
                string fileName;
                IItemCollection folder;
                if (item is IItemCollection)
                {
                    folder = (IItemCollection)item;
                    fileName = getFileName(postReader.FileName); // name from form-data
                    // The target is the folder path plus the form file name; for example, /uploads
                    // and "a.txt" give /uploads/a.txt. From here on, item refers to that target
                    // rather than to the folder.
                    fileToDispose = await context.GetHierarchyItemAsync(folder.Path + "/" + fileName);
                    item = fileToDispose;
                }
                else //specific file name
                {
                    // Here the request URL names the file itself, so the name is taken from its
                    // last segment and the parent folder is looked up separately.
                    fileName = UrlUtil.GetItemNameByUrl(context, context.Request.GetRequestPath());
                    folderToDispose = await UrlUtil.GetParentItemByUrlAsync(context, context.Request.GetRequestPath());
                    folder = folderToDispose;
                }

                // An empty name means there is no file to write. The folder is disposed here
                // because the finally block disposes only fileToDispose.
                if (string.IsNullOrEmpty(fileName))
                {
                    DavEngineAsync.DisposeSafe(folderToDispose);
                    return; // folders should be created with a separate request
                }

                // The length is taken from the part's content stream, not from the request's
                // Content-Length, which covers all parts.
                IUploadItemInfo itemInfo = new ItemInfo(folder, fileName, postReader.ContentStream, postReader.ContentType, postReader.ContentStream.Length);

                await ProcessFileUploadAsync(item, itemInfo, context);
            }
            finally
            {
                DavEngineAsync.DisposeSafe(fileToDispose);
            }
        }

        /// <summary>
        /// Carries one uploaded form part into the shared upload logic as an IUploadItemInfo.
        /// </summary>
        private class ItemInfo : IUploadItemInfo
        {
            private readonly IItemCollection folder;
            private readonly string fileName;
            private readonly Stream stream;
            private readonly string contentType;
            private readonly long contentLength;

            public ItemInfo(IItemCollection folder, string fileName, Stream stream, string contentType, long contentLength)
            {
                this.folder = folder;
                this.fileName = fileName;
                this.stream = stream;
                this.contentType = contentType;
                this.contentLength = contentLength;
            }

            /// <summary>
            /// Completes synchronously with the folder captured at construction.
            /// </summary>
            public async Task<IItemCollection> GetParentAsync()
            {
                return this.folder;
            }

            public string Name => fileName;

            public Stream Stream => this.stream;

            public string ContentType => this.contentType;

            public long ContentLength => this.contentLength;
            
        }

        protected override async Task<bool> UpdateFileDataAsync(RequestAsync request, IContent file, Stream inputStream, long length, string contentType)
        {
            // The whole stream is written from offset 0 with the file's current content type.
            await file.WriteAsync(inputStream, file.ContentType, 0, length);
            return true;
        }

        #region Utils

        /// <summary>
        /// Returns file name from client descriptor.
        /// </summary>
        /// <param name="name"></param>
        private static string getFileName(string name)
        {
            //Firefox provides file name with local or network path.
            //Strip packs and extract file name.

            string[] lastPack = name.Split('/');
            if (lastPack.Length == 0)
            {
                return null;
            }

            // Both separators are stripped; for example, "C:\docs\a.txt" and "dir/sub/a.txt" both
            // give "a.txt". A trailing separator gives an empty name, which the caller treats as
            // no file.
            string[] fileName = lastPack[lastPack.Length - 1].Split('\\');
            return fileName[fileName.Length - 1];
        }

        /// <summary>
        /// Determines whether request contains multipart/form-data content type.
        /// </summary>
        /// <param name="request">Request to test.</param>
        private static bool isMultipart(RequestAsync request)
        {
            // The check is a case-insensitive prefix match, because parameters such as the
            // boundary follow the media type.
            return !string.IsNullOrEmpty(request.ContentType) && request.ContentType.ToLower().StartsWith("multipart/form-data");
        }

        /// <summary>
        /// Process Apple calendar sharing  request and generates the response.
        /// Sharing requests are POST with body "text/xml", for example:
        /// <![CDATA[   
        /// method=POST
        /// url=/CalDav/dd64a539-1c92-46f3-b5dc-8ea76294d08b/c1b53fc8-17a8-4feb-8048-fa02e9a4efd9/
        /// content-type=text/xml;charset=utf-8
        /// user-agent=DAVKit/5.0 (730); CalendarStore/4.0 (731); iCal/4.0 (1374); Mac OS X/10.5  (9L31a)
        /// header[Expect]=100-continue
        /// header[Connection]=keep-alive
        /// header[Host]=localhost:83
        /// header[Content-Length]=353
        /// ==================================================
        /// <?xml version="1.0" encoding="UTF-8"?>
        /// <A:share-resource xmlns:A="http://calendarserver.org/ns/">
        ///   <A:set>
        ///     <A:href>  //User mailto uri
        ///       <A:this/>
        ///       <A:href>mailto:tcid3@localhost</A:href>
        ///       <A:common-name>common-name3</A:common-name>
        ///       <A:summary>summary3</A:summary>
        ///       <A:read-only/>
        ///     </A:href>
        ///   </A:set>
        ///   <A:remove>
        ///     <A:href>   //Unshare user
        ///       <A:this/>
        ///       <A:principal-URL>  //Full url
        ///         <A:href>http://localhost:83/CalDav/dd64a539-1c92-46f3-b5dc-8ea76294d08b/calendar-proxy-write/</A:href>    //Full url
        ///       </A:principal-URL>
        ///     </A:href>
        ///   </A:remove>
        /// </A:share-resource>
        /// ]]>
        /// </summary>
        /// <param name="context">Context for the current request.</param>
        /// <param name="item">Shared item</param>
        private async Task processAppleSharingRequestAsync(ContextAsync<IHierarchyItem> context, IAppleCalendar item)
        {
            System.Xml.Linq.XDocument sharingRequest = await context.Request.GetXmlContentAsync(context.Engine.Logger);
            // Set and remove entries are gathered into one list and passed in a single call. Set
            // entries come before remove entries in the list.
            List<AppleShare> sharesToAddAndRemove = new List<AppleShare>();

            //Adding new shares
            IEnumerable<System.Xml.Linq.XElement> setNodes = sharingRequest.Descendants(System.Xml.Linq.XName.Get("set", "http://calendarserver.org/ns/"));
            foreach (System.Xml.Linq.XElement setNode in setNodes)
            {
                AppleShare share = AppleShare.FromXmlNode(setNode);
                sharesToAddAndRemove.Add(share);
            }

            //Removing shares
            IEnumerable<System.Xml.Linq.XElement> removeNodes = sharingRequest.Descendants(System.Xml.Linq.XName.Get("remove", "http://calendarserver.org/ns/"));
            foreach (System.Xml.Linq.XElement removeNode in removeNodes)
            {
                AppleShare share = AppleShare.FromXmlNode(removeNode);
                sharesToAddAndRemove.Add(share);
            }

            await item.UpdateSharingAsync(sharesToAddAndRemove);


        }
        #endregion
    }
}
