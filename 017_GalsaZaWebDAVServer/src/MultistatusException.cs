using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Multistatus;
using GalsaZa.WebDAV.Server.Impl.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml;

namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// <see cref="DavException"/> with status 207 Multistatus.
    /// </summary>
    public class MultistatusException : DavException
    {
        /// <summary>
        /// Response of this multistatus.
        /// </summary> 
        private readonly MultistatusResponse response = new MultistatusResponse();

        /// <summary>
        /// Creates new multistatus exception.
        /// </summary>
        public MultistatusException() : base("", DavStatus.MULTISTATUS)
        {

        }

        /// <summary>
        /// Creates new multistatus exception.
        /// </summary>
        /// <param name="message">Error message to pass to the client.</param>
        public MultistatusException(string message) : base(message, DavStatus.MULTISTATUS)
        {

        }

        /// <summary>
        /// Adds inner multistatus.
        /// Use this method if some operation that spans multiple items throws multistatus exception.
        /// Inner multistatus should be added to the outer multistatus.
        /// </summary>
        /// <param name="mex"><see cref="MultistatusException"/> of the nested operation.</param>
        public void AddInnerException(MultistatusException mex)
        {
            // Only the nested exception's per-item responses are merged; its own Message and
            // status line are not carried over.
            response.AddResponses(mex.response.Responses);
        }

        /// <summary>
        /// Adds inner <see cref="DavException"/> to the multistatus response.
        /// </summary>
        /// <param name="itemPath">Path to this item relative to the WebDAV server root folder.</param>
        /// <param name="exception">Exception for this item.</param>
        public void AddInnerException(string itemPath, DavException exception)
        {
            // A nested multistatus is flattened into this one instead of being wrapped, since a
            // multistatus cannot be rendered inside another.
            if (exception is MultistatusException mex)
            {
                response.AddResponses(mex.response.Responses);
            }
            else
            {
                // Any other exception becomes one response entry for the given path.
                response.AddResponses(new ResponseBase[] { new ItemExceptionResponse(itemPath, exception) });
            }
        }

        /// <summary>
        /// Adds inner <see cref="DavException"/> to the multistatus response.
        /// </summary>
        /// <param name="itemPath">Path to this item relative to the WebDAV server root folder.</param> 
        /// <param name="propertyName">Property name for which error is about.</param>
        /// <param name="exception">Exception for this item.</param>
        public void AddInnerException(string itemPath, PropertyName propertyName, DavException exception)
        {
            // The property is recorded with a null value because only its name and the error are
            // reported.
            response.AddResponse(itemPath,
                new PropertyValue(propertyName, null),
                exception);
        }

        /// <summary>
        /// Returns <see cref="MultistatusResponse"/> object as defined in WebDAV standard
        /// http://www.webdav.org/specs/rfc4918.html#extend-to-multistatus-response
        /// </summary>
        internal MultistatusResponse Response
        {
            get
            {
                return response;
            }
        }

        /// <summary>
        /// Returns list of <see cref="ResponseBase"/>.
        /// </summary>
        /// <returns>List of <see cref="ResponseBase"/>.</returns>
        private IEnumerable<ResponseBase> GetResponses()
        {
            return response.Responses;
        }

        /// <inheritdoc />
        public async override Task RenderAsync(ContextAsync<IHierarchyItem> context, IHierarchyItemBase item, bool renderContent)
        {
            // The status is set before any body is written, and is set even when renderContent is
            // false.
            await context.SetStatusAsync(Code);

            if (renderContent)
            {
                // The writer follows the engine's content encoding and formatting settings, so the
                // reply matches other XML output of the engine.
                XmlWriter writer = XmlWriter.Create(context.Response.OutputStream, new XmlWriterSettings() { Async = true, Encoding = context.Engine.ContentEncoding, Indent = context.Engine.OutputXmlFormatting });
                GalsaZa.WebDAV.Server.Impl.Handler.Util.MultistatusResponseWriter mResp = new GalsaZa.WebDAV.Server.Impl.Handler.Util.MultistatusResponseWriter(context.Engine, context, writer);

                // Every response entry goes between the start and end of the multistatus element.
                await mResp.StartMultiStatusResponseAsync(false);

                foreach (GalsaZa.WebDAV.Server.Impl.Multistatus.ResponseBase r in GetResponses())
                {
                    await mResp.AddStatusResponseAsync(r);
                }

                // The description is written only when a message exists, after all response
                // entries and before the closing element.
                if (!string.IsNullOrEmpty(Message))
                {
                    //Some clients show top level error message to the end user, we add it here.
                    await mResp.Writer.WriteElementStringAsync("d", "responsedescription", "DAV:", Message);
                }

                await mResp.EndMultiStatusResponseAsync();
            }
        }

        /// <inheritdoc />
        public override Task RenderInlineAsync(XmlWriter writer, ContextAsync<IHierarchyItem> context)
        {
            // Rendering inline always throws, because a multistatus cannot be nested in another
            // multistatus reply.
            throw new ArgumentException("Multistatus exception cannot be rendered inside other multistatus.");
        }
    }
}
