using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GalsaZa.Server
{
    /// <summary>
    /// Represents an HTTP Request.
    /// </summary>
    public abstract class RequestAsync
    {
        /// <summary>
        /// Gets the <see cref="System.Uri"/> that was requested.
        /// </summary>
        public abstract string RawUrl
        {
            // Although the summary names Uri, the value is a plain string exactly as the client
            // sent it.
            get;
        }

        /// <summary>
        /// Gets the applications url prefix. For example, http://server.example:8080/testapp/.
        /// </summary>
        public abstract string UrlPrefix
        {
            get;
        }

        /// <summary>
        /// Gets the location of the root of the web application.
        /// </summary>
        public abstract string ApplicationPath
        {
            get;
        }

        /// <summary>
        /// Gets the HTTP method specified by the client.
        /// </summary>
        public abstract string HttpMethod
        {
            get;
        }

        /// <summary>
        /// Gets the collection of HTTP headers.
        /// </summary>
        public abstract IDictionary<string, string> Headers
        {
            // A dictionary keeps a single value per name, so repeated headers have to be merged or
            // dropped by the implementation.
            get;
        }

        /// <summary>
        /// Gets the MIME type of the incoming request.
        /// </summary>
        public abstract string ContentType
        {
            get;
        }

        /// <summary>
        /// Gets the text encoding of the incoming request's <see cref="System.IO.Stream"/>.
        /// </summary>
        public abstract Encoding ContentEncoding
        {
            get;
        }

        /// <summary>
        /// Gets the length of the incoming content.
        /// </summary>
        public abstract long ContentLength
        {
            // A length type wide enough for bodies over 2 GB; it may not match the bytes actually
            // read when the body is chunked.
            get;
        }

        /// <summary>
        /// Gets a stream for reading the input stream.  Note that the HandlerChainProvider
        /// performs special handling for "chunked" request streams.
        /// </summary>
        public abstract Stream InputStream
        {
            // Chunked bodies get special handling elsewhere, so do not rely on ContentLength when
            // reading this stream.
            get;
        }

        /// <summary>
        /// Gets the user agent (including the browser version
        /// and platform information) for the request.
        /// </summary>
        public abstract string UserAgent
        {
            get;
        }
    }
}
