using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.WebDAV.Server.Impl;
using System.Xml;



namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// Represents WebDAV Error and an exception.
    /// <remarks>
    /// Can contain WebDAV error status and error details.
    /// </remarks>
    /// </summary>
    public class DavException : Exception
    {
        /// <summary>
        /// Error details.
        /// </summary>
        /// <remarks>
        /// Error details complement an error message. 
        /// Error messages provide human readable errors, while 
        /// error details allow computer software to distinguish between all
        /// distinct errors. This object has no locale specific constructor.
        /// <para>Defined in the RFC4918#16 standard.</para>
        /// </remarks>
        public ErrorDetails? ErrorDetails { get; set; }

        /// <inheritdoc cref="DavException"></inheritdoc>
        public DavException()
        {

        }

        /// <inheritdoc cref="DavException"></inheritdoc>
        public DavException(string message)
            : base(message)
        {
        }

        /// <inheritdoc cref="DavException"></inheritdoc>
        public DavException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <inheritdoc cref="DavException"></inheritdoc>
        public DavException(string message, DavStatus status)
            : base(message)
        {
            // Only the status is set here, so ErrorDetails stays null and no detail element is
            // rendered.
            Code = status;
        }

        /// <inheritdoc cref="DavException"></inheritdoc>
        public DavException(string message, Exception innerException, DavStatus status)
            : base(message, innerException)
        {
            Code = status;
        }

        /// <inheritdoc cref="DavException"></inheritdoc>
        public DavException(string message, DavStatus status, ErrorDetails errorDetails)
            : base(message)
        {
            // A caller may still read Code and ErrorDetails after this; both are set before the
            // exception is thrown.
            Code = status;
            ErrorDetails = errorDetails;
        }

        /// <inheritdoc cref="DavException"></inheritdoc>
        public DavException(string message, Exception innerException, DavStatus status, ErrorDetails errorDetails)
            : base(message, innerException)
        {
            this.Code = status;
            ErrorDetails = errorDetails;
        }

        /// <summary>
        /// A plain new DavException() reports 500 until Code is set, because the field starts at
        /// INTERNAL_ERROR rather than the struct default, whose Code is 0 and Description null.
        /// </summary>
        private DavStatus code = DavStatus.INTERNAL_ERROR;
        /// <summary>
        /// Error code.
        /// </summary>
        /// <remarks>
        /// By default 500 - INTERNAL_ERROR. 
        /// </remarks>
        public DavStatus Code
        {
            get { return code; }
            set { code = value; }
        }

        /// <summary>
        /// Send <see cref="DavException"/> or one of the child exceptions to WebDAV client. <see cref="DavException.Message"/> and <see cref="ErrorDetails"/> is sent as part of the response as defined in WebDAV protocol.
        /// </summary>
        /// <param name="context">Context of the current request.</param>
        /// <param name="item">WebDAV item that caused the exception.</param>
        /// <param name="renderContent">If <c>true</c> the content is renedered. For example not renedered for <c>HEAD</c> and <c>OPTIONS</c> methods.</param>
        public virtual async Task RenderAsync(ContextAsync<IHierarchyItem> context, IHierarchyItemBase item, bool renderContent)
        {

            // The status is set before any body is written, so it still goes out when
            // renderContent is false, as for HEAD and OPTIONS.
            await context.SetStatusAsync(Code);

            if (renderContent)
            {
                // The charset in the header comes from the same engine encoding the writer uses
                // below, so the declared and actual encodings always agree.
                context.Response.ContentType = "application/xml; charset=" + context.Engine.ContentEncoding.WebName;
                context.Response.ContentEncoding = context.Engine.ContentEncoding;

                FilterResponse filterResponse = context.Response as FilterResponse;
                FilterStreamOutput filterOutput = context.Response.OutputStream as FilterStreamOutput;
                // Only when both the response and its stream are filter types is the length
                // computed from the written body; with either one missing, nothing is changed.
                if (filterResponse != null && filterOutput != null)
                {
                    filterResponse.CalcContentLength = true;
                    filterOutput.CalcContentLength = true;
                }

                // The writer is created only after the content type and length settings, because
                // they must be in place before the first byte of the stream is written.
                XmlWriter writer = XmlWriter.Create(context.Response.OutputStream, new XmlWriterSettings
                {
                    Async = true,
                    Encoding = context.Engine.ContentEncoding,
                    Indent = context.Engine.OutputXmlFormatting,
                });

                await writer.WriteStartDocumentAsync();
                await writer.WriteStartElementAsync("d", "error", "DAV:"); // <d:error>

                if (ErrorDetails != null)
                {
                    // An empty element named by the detail is written with no prefix, so the
                    // writer declares the detail's namespace on it, e.g. an empty
                    // no-conflicting-lock element in DAV:.
                    await writer.WriteElementStringAsync(null, ErrorDetails.Value.Name, ErrorDetails.Value.Namespace, string.Empty);
                }

                // A null or empty message leaves out responsedescription, so the body can be an
                // empty d:error element.
                if (!string.IsNullOrEmpty(Message))
                {
                    await writer.WriteElementStringAsync("d", "responsedescription", "DAV:", Message);
                }

                await writer.WriteEndElementAsync(); // </d:error>
                await writer.WriteEndDocumentAsync();
                // Flushing pushes buffered XML to the response stream; the writer is not disposed,
                // so the stream stays open for the caller.
                await writer.FlushAsync();
            }
        }

        /// <summary>
        /// Renders the exception details.
        /// <para>Used in <see cref="IExceptionGrouping"/> when several exceptions merged into one.</para>
        /// </summary>
        public virtual async Task RenderInlineAsync(XmlWriter writer, ContextAsync<IHierarchyItem> context)
        {
            // Only the detail element is rendered inline; the message and status are left to the
            // grouping code, and without details nothing is written.
            if (ErrorDetails != null)
            {
                await writer.WriteStartElementAsync("d", "error", "DAV:");//<d:error>
                await writer.WriteElementStringAsync(null, ErrorDetails.Value.Name, ErrorDetails.Value.Namespace, string.Empty);
                await writer.WriteEndElementAsync();//</d:error>
            }
        }

        /// <summary>
        /// Accepts the other exception if it equals by status code, content and error details.
        /// </summary>
        /// <param name="other">Other exception, not null.</param>
        /// <returns><see cref="bool"/> result.</returns>
        public virtual bool CanGroupWith(DavException other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Comparing the private field and Code gives the same result. ErrorDetails is a
            // nullable struct, so two nulls are equal. Message from Exception is never null, so
            // Equals on it cannot throw.
            return other.code.Equals(code) && other.ErrorDetails.Equals(ErrorDetails) && other.Message.Equals(Message);
        }
    }
}
