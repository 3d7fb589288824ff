/*
 * Answers the upload-progress REPORT by listing each resumable upload that an IUploadProgress item
 * returns, with one multistatus response per upload. Each response holds the upload's href and a
 * single 200 propstat with bytes uploaded, the time the last chunk was saved and the total content
 * length, written in the galsaza namespace. The multistatus body is opened before the provider is
 * queried, and every upload must also be an IHierarchyItem so that its href can be written.
 */
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Impl.Handler.Util;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.ResumableUpload;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace GalsaZa.WebDAV.Server.Impl.ReportHandlers
{
    /// <summary>
    /// upload-progress report handler.
    /// </summary>
    [ReportHandler("upload-progress", "galsaza")]
    internal class UploadProgressReportHandler : ReportHandlerBase
    {
        protected const string nsDav = "DAV:";

        /// <summary>
        /// Indicates wether this handler is applicable to provided <param name="item" />.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IUploadProgress;
        }

        /// <summary>
        /// Handles report command
        /// <para>Provider reports all resumable uploads currently in progress</para>
        /// </summary>
        /// <param name="context">Current HTTP context.</param>
        /// <param name="item">Item that reports upload progress.</param>
        /// <param name="reportElement">Report element.</param>
        public override async Task HandleReportAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, XElement reportElement)
        {
            // The direct cast relies on AppliesTo having matched IUploadProgress; otherwise it
            // throws InvalidCastException.
            IUploadProgress progress = (IUploadProgress)item;

            MultistatusResponseWriter msWriter = new MultistatusResponseWriter(context.Engine, context);
            await msWriter.StartMultiStatusResponseAsync(false);
            IEnumerable<IResumableUpload> resUploads = await progress.GetUploadProgressAsync();
            // ToList takes a snapshot, so the provider's sequence is enumerated only once.
            foreach (IResumableUpload upload in resUploads.ToList())
            {
                IHierarchyItem uploadItem = upload as IHierarchyItem;
                // An upload that does not also implement IHierarchyItem aborts the report with 501
                // Not Implemented, after the responses for earlier uploads have already been
                // written.
                if (uploadItem == null)
                    throw new DavException("IResumableUpload must be implemented on IHierarchyItem", DavStatus.NOT_IMPLEMENTED);

                long bytesUploaded = upload.BytesUploaded;
                DateTime lastChunkSaved = upload.LastChunkSaved;
                long totalContentLength = upload.TotalContentLength;
                // The fixed en-US culture keeps day and month names in English whatever the server
                // culture. The RFC1123 pattern labels the time GMT but does not convert it, so the
                // value is shown as LastChunkSaved holds it.
                DateTimeFormatInfo dtFormat = (new CultureInfo("en-US")).DateTimeFormat;
                await msWriter.Writer.WriteStartElementAsync(null, "response", nsDav);
                await msWriter.WriteItemHrefAsync(uploadItem);
                await msWriter.Writer.WriteStartElementAsync(null, "propstat", nsDav);
                await msWriter.Writer.WriteStartElementAsync(null, "prop", nsDav);
                await msWriter.Writer.WriteElementStringAsync(null, "bytes-uploaded", "galsaza", bytesUploaded.ToString());
                await msWriter.Writer.WriteElementStringAsync(null, "last-chunk-saved", "galsaza", lastChunkSaved.ToString(dtFormat.RFC1123Pattern, dtFormat));
                await msWriter.Writer.WriteElementStringAsync(null, "total-content-length", "galsaza", totalContentLength.ToString()); 
                // Closes prop, so the status that follows sits beside it inside propstat.
                await msWriter.Writer.WriteEndElementAsync();
                await msWriter.Writer.WriteElementStringAsync(null, "status", nsDav, "HTTP/1.1 200 OK");
                await msWriter.Writer.WriteEndElementAsync();
                // Closes response; the line before it closed propstat.
                await msWriter.Writer.WriteEndElementAsync();
            }
            await msWriter.EndMultiStatusResponseAsync();
            
        }
    }
}
