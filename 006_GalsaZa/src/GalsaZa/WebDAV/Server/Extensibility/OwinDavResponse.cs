using System.IO;
using System.Text;
using Microsoft.Owin;

namespace GalsaZa.WebDAV.Server.Extensibility
{

    /// <summary>
    /// Bridges the engine's response abstraction onto an OWIN response; every value is written
    /// straight through to the wrapped IOwinResponse, so nothing is buffered here.
    /// </summary>
    public class OwinDavResponse : DavResponse
    {

        /// <summary>
        /// ContentLength property can be set only once.
        /// </summary>
        private bool isLengthSet = false;

        /// <summary>
        /// Reference to OWIN response.
        /// </summary>
        private readonly IOwinResponse response;

        /// <summary>
        /// Response text encoding, sent as the charset parameter of Content-Type.
        /// </summary>
        private Encoding encoding;

        /// <summary>
        /// Content type as set by the engine.
        /// </summary>
        private string contentType;

        public OwinDavResponse(IOwinResponse response)
        {
            this.response = response;
        }

        public override int StatusCode
        {
            get { return response.StatusCode; }
            set { response.StatusCode = value; }
        }
        public override string StatusDescription
        {
            set { response.ReasonPhrase = value; }
        }
        public override Encoding ContentEncoding
        {
            // Sends the encoding as the charset parameter of Content-Type.
            set
            {
                encoding = value;
                if (contentType != null)
                {
                    ApplyContentType();
                }
            }
        }
        public override string ContentType
        {
            set
            {
                contentType = value;
                ApplyContentType();
            }
        }

        private void ApplyContentType()
        {
            if (encoding == null || contentType == null
                || contentType.IndexOf("charset", System.StringComparison.OrdinalIgnoreCase) >= 0)
            {
                response.ContentType = contentType;
            }
            else
            {
                response.ContentType = contentType + "; charset=" + encoding.WebName;
            }
        }
        public override long ContentLength
        {
            set
            {
                // Later assignments are silently ignored, so the first length written is the one
                // the client receives.
                if (!isLengthSet)
                {
                    response.ContentLength = value;
                    isLengthSet = true;
                }
            }
        }

        public override void AddHeader(string name, string value)
        {
            // Set replaces any existing value for the name rather than appending a second one.
            response.Headers.Set(name, value);
        }

        public override Stream OutputStream
        {
            get { return response.Body; }
        }

        public override void Clear()
        {
        }

        public override bool IsClientConnected
        {
            get
            {
                // Reports true until the host signals that the request was cancelled.
                return !response.Context.Request.CallCancelled.IsCancellationRequested;
            }
        }

    }

}
