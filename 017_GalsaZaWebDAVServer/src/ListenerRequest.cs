using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// HTTP Request wrapper for HttpListener.
    /// </summary>
    internal class ListenerRequest : Request
    {
        /// <summary>
        /// HTTP Request.
        /// </summary>
        private readonly HttpListenerRequest request;

        /// <summary>
        /// Listener prefixes used to work out which part of the raw URL is the application path.
        /// </summary>
        private readonly HttpListenerPrefixCollection prefixes;

        private string applicationPath = null;

        /// <summary>
        /// Initializes Request.
        /// </summary>
        /// <param name="request"> HTTP Request.</param>
        /// <param name="prefixes">Listener prefixes.</param>
        public ListenerRequest(HttpListenerRequest request, HttpListenerPrefixCollection prefixes)
        {
            this.request = request;
            this.prefixes = prefixes;

            // Copies the user agent into the header collection; Headers returns the listener's own
            // collection, so this adds to it.
            if (request.UserAgent != null)
                Headers.Add("User-Agent", request.UserAgent);
        }

        /// <summary>
        /// Application path.
        /// The first part of the request URI that maps to the application is the ApplicationPath
        /// </summary>
        public override string ApplicationPath 
        {
            get
            {
                // Resolved lazily once and then cached, since the prefixes and the raw URL of one
                // request do not change.
                if (applicationPath == null)
                {
                    applicationPath = PrefixResolver.ResolvePath(request.RawUrl, prefixes);
                }

                return applicationPath;    
            }
        }

        /// <summary>
        /// Content encoding.
        /// </summary>
        public override Encoding ContentEncoding
        {
            get { return request.ContentEncoding; }
        }

        /// <summary>
        /// Length of request body.
        /// </summary>
        public override long ContentLength
        {
            // ContentLength64 is -1 when the client sends no length, for example with chunked
            // transfer.
            get { return request.ContentLength64; }
        }

        /// <summary>
        /// Request content type.
        /// </summary>
        public override string ContentType
        {
            get { return request.ContentType; }
        }

        /// <summary>
        /// Gets URL headers.
        /// </summary>
        public override NameValueCollection Headers
        {
            get { return request.Headers; }
        }

        /// <summary>
        /// Request HTTP method.
        /// </summary>
        public override string HttpMethod
        {
            get { return request.HttpMethod; }
        }

        /// <summary>
        /// Request input stream.
        /// </summary>
        public override Stream InputStream
        {
            get { return request.InputStream; }
        }

        /// <summary>
        /// Request URL.
        /// </summary>
        public override Uri Url
        {
            get { return request.Url; }
        }

        /// <summary>
        /// User agent.
        /// </summary>
        public override string UserAgent
        {
            get { return request.UserAgent; }
        }
    }
}
