using System;
using System.Net.Sockets;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Threading;
using System.Xml.XPath;

using GalsaZa.WebDAV.Server.Response;
using GalsaZa.WebDAV.Server.ResumableUpload;
using System.Linq;

namespace GalsaZa.WebDAV.Server.Handler
{
    /// <summary>
    /// Class implementing POST request of WebDAV protocol.
    /// </summary>
    /// <remarks>
    /// Supports HTML form file uploads and Office RPC requests.
    /// </remarks>
    internal class PostDAVHandler : BaseUploadHandler
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PostDAVHandler(Engine engine)
            : base(engine)
        { }

        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <param name="rt">Thread context.</param>
        /// <param name="rs">Response.</param>
        /// <param name="item">ISource item requested</param>
        public override void ProcessRequest(Request rt, IResponse rs, IHierarchyItem item)
        {
            base.ProcessRequest(rt, rs, item);

            // A multipart form upload is handled first; when it succeeds, the multistatus response
            // already written is kept and processing returns.
            if (IsMultipart(request)) // HTML Multipart POST Form
            {
                rs.ContentType = "text/html";

                WebDAVResponse response = ProcessMultipartRequest(item);

                if (!response.IsSuccess)
                {
                    SetStatus(response.Code, response.Description);
                }

                return;
            }

            // After a multipart upload, an office request would read a body that the form parser
            // has already consumed.
            if (Engine.IsOfficeRequest(engine.Request))
            {
                string xmlBody;

                // Reads through the engine's filtered input stream and not the raw request stream;
                // disposing the reader also closes that stream.
                using (StreamReader reader = new StreamReader((Stream)engine.FilterStreamInput, request.ContentEncoding))
                {
                    xmlBody = reader.ReadToEnd();
                }

                IMethodHandler methodHandler;

                // Form-encoded RPC calls are matched by a prefix, while SOAP-style calls are
                // matched by the element name anywhere in the body; the order of the checks
                // decides which handler wins.
                if (xmlBody.StartsWith("method=server+version"))
                {
                    methodHandler = new RPC.ServerVersionRPCHandler(engine, xmlBody);
                }
                else if (xmlBody.StartsWith("method=url+to+web+url"))
                {
                    methodHandler = new RPC.UrlToWebUrlRPCHandler(engine, xmlBody);
                }
                else if (xmlBody.StartsWith("method=open+service"))
                {
                    methodHandler = new RPC.OpenServiceRPCHandler(engine, xmlBody);
                }
                else if (xmlBody.StartsWith("method=getDocsMetaInfo"))
                {
                    methodHandler = new RPC.GetDocsMetaInfoRPCHandler(engine, xmlBody);
                }
                else if (xmlBody.Contains("<GetVersions "))
                {
                    methodHandler = new RPC.GetVersionsRPCHandler(engine, xmlBody);
                }
                else if (xmlBody.Contains("<DeleteVersion "))
                {
                    methodHandler = new RPC.DeleteVersionRPCHandler(engine, xmlBody);
                }
                else if (xmlBody.Contains("<RestoreVersion "))
                {
                    methodHandler = new RPC.RestoreVersionRPCHandler(engine, xmlBody);
                }
                else if (xmlBody.Contains("<CheckOutFile "))
                {
                    methodHandler = new RPC.CheckOutFileRPCHandler(engine, xmlBody);
                }
                else if (xmlBody.Contains("<CheckInFile "))
                {
                    methodHandler = new RPC.CheckInFileRPCHandler(engine, xmlBody);
                }
                else if (xmlBody.Contains("<UndoCheckOut "))
                {
                    methodHandler = new RPC.UndoCheckOutRPCHandler(engine, xmlBody);
                }
                else if (xmlBody.Contains("<WebUrlFromPageUrl "))
                {
                    methodHandler = new RPC.WebUrlFromPageUrlRPCHandler(engine, xmlBody);
                }
                else if (xmlBody.Contains("<GetWorkflowDataForItem "))
                {
                    methodHandler = new RPC.GetWorkflowDataForItemRPCHandler(engine, xmlBody);
                }
                else if (xmlBody.Contains("<GetDwsMetaData "))
                {
                    methodHandler = new RPC.GetDwsRPCHandler(engine, xmlBody);
                }
                else
                {
                    // An office body that matches no known RPC call is answered with 404.
                    throw new DavException(404, "Not Found");
                }

                methodHandler.ProcessRequest(rt, rs, item);
            }
            else
            {
                // A POST that is neither an upload nor an office call ends with a plain 200.
                SetStatus(200, "OK");
            }
        }

        /// <summary>
        /// Process multi-part request.
        /// </summary>
        /// <param name="item">IHierarchyItem</param>
        /// <returns>Failed upload response or multistatus response.</returns>
        private WebDAVResponse ProcessMultipartRequest(IHierarchyItem item)
        {
            PostReader postReader = new PostReader(request.InputStream, GetBoundary(request), request.ContentEncoding, request.ContentLength);

            // Parts that are not files are skipped, and the first file that fails stops the whole
            // upload.
            while (postReader.MoveNext())
            {
                if (postReader.IsFile)
                {
                    WebDAVResponse response = ProcessPostFile(item, postReader);

                    if (!response.IsSuccess)
                    {
                        return response;
                    }
                }
            }

            StartMultiStatusResponse();
            AddStatusResponse(new ItemResponse(RequestPath, new OkResponse()));
            EndMultiStatusResponse();

            // The multistatus body has already been written, so the returned object only tells the
            // caller that the upload succeeded.
            return new MultistatusResponse();
        }

        /// <summary>
        /// Parses and writes file to resource.
        /// </summary>
        /// <param name="item">Hierarchy item being modified.</param>
        /// <param name="postReader">PostReader.</param>
        private WebDAVResponse ProcessPostFile(IHierarchyItem item, PostReader postReader)
        {
            string resourceName;
            IFolder folder;

            if (item is IFolder)
            {
                folder = (IFolder)item;
                // Posting to a folder names the new file after the client's file name; posting to
                // a resource writes over that resource.
                resourceName = GetFileName(postReader.FileName);
            }
            else
            {
                folder = GetParentAndName(RequestPath, out resourceName);
            }

            // A file field left empty gives no name and is skipped with a success result.
            if (string.IsNullOrEmpty(resourceName))
            {
                return new OkResponse();
            }

            IUploadItemInfo itemInfo = new ItemInfo(folder, resourceName, engine, postReader.ContentStream, postReader.ContentType);

            return ProcessFileUpload(itemInfo.GetItem(), itemInfo);
        }

        /// <summary>
        /// Updates resource data.
        /// </summary>
        /// <param name="resource">IResource.</param>
        /// <param name="inputStream">Input stream.</param>
        /// <param name="contentType">Content type.</param>
        /// <param name="fileComplete">true - file saved, false - remaining part expected</param>
        /// <returns>Result of saving the content.</returns>
        protected override WebDAVResponse UpdateResourceData(IResource resource, Stream inputStream, string contentType, out bool fileComplete)
        {
            WebDAVResponse response;
            IResumableUpload resUpload = resource as IResumableUpload;
            if (resUpload != null)
            {
                // A resumable upload is saved as one part starting at offset 0 with the full
                // stream length, using the resource's current content type rather than the posted
                // one.
                response = resUpload.SaveFromStream(0, inputStream.Length, inputStream, resource.ContentType);
            }
            else
            {
                response = resource.SaveFromStream(inputStream, contentType);
            }

            // Saving always happens in one step, so the file is complete exactly when the save
            // succeeds.
            fileComplete = response.IsSuccess;

            return response;
        }   

        /// <summary>
        /// Gets file name.
        /// </summary>
        /// <param name="name">full path.</param>
        /// <returns>file name.</returns>
        private static string GetFileName(string name)
        {
            string[] namespaces = name.Split('/');

            // Split always returns at least one element, so this check never returns null.
            if (namespaces.Length == 0)
                return null;            
            
            // workaround for IE: C:\Folder\Filename.ext
            namespaces = namespaces[namespaces.Length - 1].Split('\\'); 
            return namespaces[namespaces.Length - 1];
        }

        /// <summary>
        /// Checking request for multipart/form-data content type
        /// </summary>
        /// <param name="request">HttpListenerRequest</param>
        /// <returns>True if parts, false if not.</returns>
        private static bool IsMultipart(Request request)
        {
            // The content-type check ignores case, so MULTIPART/form-data also counts as
            // multipart.
            return (request.ContentType != null && request.ContentType.ToLower().StartsWith("multipart/form-data"));
        }

        /// <summary>
        /// Gets the boundary of multi-part request content type.
        /// </summary>
        /// <param name="request">HttpListenerRequest</param>
        /// <returns>Boundary or null if not found.</returns>
        private static string GetBoundary(Request request)
        {
            string contentType = request.ContentType;
            int iBoundaryIndex = contentType.IndexOf("boundary=");
            // An index of 0 is treated as not found too, since a valid header starts with the
            // media type.
            if (iBoundaryIndex <= 0)
            {
                return null;
            }
            // Takes everything after boundary=, for example "multipart/form-data; boundary=xyz"
            // gives "xyz"; any parameters after it stay attached.
            return contentType.Substring(iBoundaryIndex  + "boundary=".Length);
        }

        /// <summary>
        /// Information about upload item.
        /// </summary>
        private class ItemInfo : IUploadItemInfo
        {
            /// <summary>
            /// Parent folder.
            /// </summary>
            private readonly IFolder folder;

            /// <summary>
            /// File name.
            /// </summary>
            private readonly string fileName;

            /// <summary>
            /// Engine instance.
            /// </summary>
            private readonly Engine engine;

            /// <summary>
            /// Content stream.
            /// </summary>
            private readonly Stream stream;

            /// <summary>
            /// Content type.
            /// </summary>
            private readonly string contentType;

            /// <summary>
            /// Constructor. 
            /// </summary>
            /// <param name="folder">Parent folder.</param>
            /// <param name="fileName">File name.</param>
            /// <param name="engine">Engine instance.</param>
            /// <param name="stream">Upload stream.</param>
            /// <param name="contentType">Content type.</param>
            public ItemInfo(IFolder folder, string fileName, Engine engine, Stream stream, string contentType)
            {
                this.folder = folder;
                this.fileName = fileName;
                this.engine = engine;
                this.stream = stream;
                this.contentType = contentType;
            }

            /// <summary>
            /// Gets parent folder and item name.
            /// </summary>
            /// <param name="name">Item name.</param>
            /// <returns>Parent folder.</returns>
            public IFolder GetParentAndName(out string name)
            {
                name = fileName;
                return folder;
            }

            /// <summary>
            /// Gets the item.
            /// </summary>
            public IResource GetItem()
            {
                // Returns null when no resource exists at the path yet or the path names a folder,
                // and the upload logic is left to create the item.
                return engine.GetHierarchyItem(folder.Path + "/" + fileName) as IResource;
            }

            /// <summary>
            /// Content stream.
            /// </summary>
            public Stream Stream
            { 
                get { return stream; }
            }

            /// <summary>
            /// Content type.
            /// </summary>
            public string ContentType
            { 
                get { return contentType; }
            }
        }

    } // PostDAVHandler

} // GalsaZa.WebDAV.Server.Handler
