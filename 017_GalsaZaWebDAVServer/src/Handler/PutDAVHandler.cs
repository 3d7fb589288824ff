/*
 * Handles a PUT upload that carries either a whole body or one byte range described by a
 * Content-Range header. ProcessRequest first parses that header into the start, end and length
 * fields and sets hasContentRange. A malformed header ends the request with 400 and nothing is
 * saved. Otherwise an ItemInfo gives the base upload logic the target path, the wrapped input
 * stream and the content type. UpdateResourceData then reads the parsed range fields to choose how
 * the resource is written and whether the file is now complete.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using GalsaZa.WebDAV.Server.ResumableUpload;
using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server.Handler
{

    /// <summary>
    /// Represents the PUT method handler of the GalsaZa WebDAV Server Engine event model.
    /// </summary>
    internal class PutDAVHandler : BaseUploadHandler
    {
        /// <summary>
        /// Matches text such as "bytes 0-499/1000", capturing the first byte, the last byte and the
        /// total size; the pattern is not anchored, so surrounding text still allows a match.
        /// </summary>
        private static readonly Regex contentRangeRegex = new Regex(@"\s*bytes\s*(?<start>\d+)-(?<end>\d+)/(?<length>\d+)", RegexOptions.Compiled);

        private long start;
        private long end;
        private long length;

        private bool hasContentRange;


        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="engine">The engine which has handled the web DAV request.</param>
        public PutDAVHandler(Engine engine)
            : base(engine)
        {
        }

        public override void ProcessRequest(Request rt, IResponse rs, IHierarchyItem item)
        {
            base.ProcessRequest(rt, rs, item);

            WebDAVResponse response = ParseContentRange();
            // The status always comes from the last response: a 400 from parsing skips the upload,
            // otherwise the upload result is reported.
            if (response.IsSuccess)
            {
                IUploadItemInfo itemInfo = new ItemInfo(this);
                response = ProcessFileUpload(item, itemInfo);
            }
            SetStatus(response.Code, response.Description);
        }

        /// <summary>
        /// Parses the Content-Range header of the request.
        /// </summary>
        /// <returns>Bad request response if the header is malformed, otherwise OK.</returns>
        private WebDAVResponse ParseContentRange()
        {
            string contentRange = request.Headers["Content-Range"];
            // Without the header the fields keep their current values, and the request is handled
            // as a plain full-body upload.
            if (contentRange != null)
            {
                Match match = contentRangeRegex.Match(contentRange);

                if (!match.Success)
                {
                    return new WebDAVResponse(400, "Bad request");
                }

                start  = long.Parse(match.Groups["start"].Value);
                end    = long.Parse(match.Groups["end"].Value);
                length = long.Parse(match.Groups["length"].Value);
                hasContentRange = true;
            }
            return new OkResponse();
        }


        protected override WebDAVResponse UpdateResourceData(IResource resource, System.IO.Stream inputStream, string contentType, out bool fileComplete)
        {
            fileComplete = false;

            WebDAVResponse response;
            IResumableUpload resource2 = resource as IResumableUpload;

            if (hasContentRange)
            {
                // A ranged PUT needs a resource that supports resumable upload; any other resource
                // gets a not-implemented response and nothing is written.
                if (resource2 == null)
                {
                    response = new NotImplementedResponse();
                }
                else
                {
                    response = resource2.SaveFromStream(start, length, inputStream, contentType);
                    // Completion is judged by whether the range reaches the last byte: for "bytes
                    // 500-999/1000", 1000 - 1 equals 999, so the file is complete, while "bytes
                    // 0-499/1000" is not. SaveFromStream receives the total length, not the end.
                    fileComplete = response.IsSuccess && (length - 1 == end);
                }
            }
            else if (resource2 == null)
            {
                response = resource.SaveFromStream(inputStream, request.ContentType);
                fileComplete = response.IsSuccess;
            }
            else
            {
                // A resumable resource without a range still goes through the ranged overload,
                // using the request's Content-Length as the length and a start that no header set
                // in this request.
                response = resource2.SaveFromStream(start, request.ContentLength, inputStream, contentType);
                fileComplete = response.IsSuccess;
            }

            return response;
        }


        private class ItemInfo : IUploadItemInfo
        {
            private readonly PutDAVHandler handler;
            private readonly System.IO.Stream stream;

            public ItemInfo(PutDAVHandler handler)
            {
                this.handler = handler;
                // The wrapper is built once, so every read of Stream returns the same object
                // around the request body and its declared length.
                stream = new UploadStreamWrapper(this.handler.request.InputStream, this.handler.request.ContentLength);
            }

            public IFolder GetParentAndName(out string name)
            {
                return handler.GetParentAndName(handler.RequestPath, out name);
            }

            public IResource GetItem()
            {
                return GetItemByPath(handler.engine, handler.request, handler.RequestPath) as IResource;
            }

            public System.IO.Stream Stream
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
                    return handler.request.ContentType;
                }
            }
        }
    }
}
