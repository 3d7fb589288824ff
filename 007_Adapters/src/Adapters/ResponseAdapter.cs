using System;
using System.IO;
using System.Text;
using GalsaZa.Server;
using Microsoft.AspNetCore.Http;

namespace Adapters
{
    /// <summary>
    /// HTTP(S) response representation.
    /// </summary>
    internal class ResponseAdapter : ResponseAsync
    {
        /// <summary>
        /// HTTP response object.
        /// </summary>
        private HttpResponse response;


        /// <summary>
        /// Initialize HTTP(s) response.
        /// </summary>
        /// <param name="response">Pointer to ASP.NET Core response object.</param>
        internal ResponseAdapter(HttpResponse response) : base()
        {
            this.response = response;
        }

        /// <inheritdoc/>
        public override Encoding ContentEncoding
        {
            // This setter does nothing, so the charset must be written into ContentType.
            set
            {
            }
        }
        /// <inheritdoc/>
        public override string ContentType
        {
            set
            {
                response.ContentType = value;
            }
        }
        /// <inheritdoc/>
        public override long ContentLength
        {
            set
            {
                // Any negative value means the length is unknown. Clearing the header lets the
                // host choose chunked transfer.
                if (value < 0)
                {
                    response.ContentLength = null;
                }
                else
                {
                    response.ContentLength = value;
                }
            }
        }
        /// <inheritdoc/>
        public override bool IsClientConnected
        {
            // This reports whether the request has not been aborted by the client, as signalled by
            // the host through the request's abort token.
            get { return !response.HttpContext.RequestAborted.IsCancellationRequested; }
        }
        /// <inheritdoc/>
        public override Stream OutputStream
        {
            get { return response.Body; }
        }
        /// <inheritdoc/>
        public override int StatusCode
        {
            set
            {
                response.StatusCode = value;
            }
            get
            {
                return response.StatusCode;
            }
        }
        /// <inheritdoc/>
        public override string StatusDescription
        {
            // The description is dropped, and only the numeric status is sent.
            set
            {
            }
        }


        /// <inheritdoc/>
        public override void AddHeader(string name, string value)
        {
            // A new header is added as is. An identical value is skipped, and a different value is
            // joined onto the existing one with ", ".
            if (!response.Headers.ContainsKey(name))
            {
                response.Headers.Append(name, value);
            }
            else if (response.Headers[name] != value)
            {
                response.Headers[name] = response.Headers[name] + ", " + value;
            }
        }

        /// <inheritdoc/>
        public override void Clear()
        {
            // Headers, status and any buffered body are reset. This throws if the response has
            // already started.
            response.Clear();
        }
    }
}
