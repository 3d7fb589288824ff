using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net;

namespace GalsaZa.WebDAV.Server.Extensibility
{
    /// <summary>
    /// Implements <see cref="GalsaZa.Server.RequestAsync" /> using  <see cref="HttpListenerRequest" />.
    /// </summary>
    public class ListenerRequest : GalsaZa.Server.RequestAsync
    {
        private readonly HttpListenerRequest request;

        private readonly HttpListenerPrefixCollection listenedPrefixes;

        private readonly IDictionary<string, string> headers;

        private string cachedAppPath;

        /// <summary>
        /// Creates classes.HttpListenerRequest instance.
        /// </summary>
        /// <param name="request"><see cref="HttpListenerRequest" /> object.</param>
        /// <param name="prefixes"><see cref="HttpListenerPrefixCollection" /> to extract the server part of url.</param>
        public ListenerRequest(HttpListenerRequest request,HttpListenerPrefixCollection prefixes)
        {
            this.request = request;
            this.listenedPrefixes = prefixes;
            // The header map is built once here, so later changes to the listener's headers are
            // not seen; the User-Agent entry added below goes into this same map.
            this.headers = getHeaders(this.request.Headers);

            // workaround for a simple incomplete HttpListener implementation which doesn't add "User-Agent" to "Headers" property.
            if(this.request.UserAgent != null && !this.Headers.ContainsKey("User-Agent"))
            {
                // Keeps the User-Agent visible through Headers even when the listener exposes it
                // only through its own property; an existing entry is never overwritten.
                this.Headers.Add("User-Agent", request.UserAgent);
            }
        }

        /// <summary>
        /// Gets root part of the http url.
        /// </summary>
        public override string UrlPrefix { 
            get 
            { 
                return request.Url.Scheme + "://" + request.Url.Host + (request.Url.Port == 80 ? string.Empty : ":" + request.Url.Port); 
            } 
        }

        /// <summary>
        /// Gets the application path of this request.
        /// </summary>
        public override string ApplicationPath
        {
            get
            {
                // The path is worked out on first read and reused; a null result is not cached, so
                // it is recomputed on every call.
                if (null == cachedAppPath)
                {
                    cachedAppPath = HttpListenerAdapters.ApplicationPathResolver.ResolveApplicationPath(request.RawUrl, listenedPrefixes);
                }

                return cachedAppPath;
            }
        }

        /// <summary>
        /// Gets the content encoding of this request.
        /// </summary>
        public override Encoding ContentEncoding
        {
            get 
            { 
                return request.ContentEncoding; 
            }
        }

        /// <summary>
        /// Gets the length of the body data included in the request.
        /// </summary>
        public override long ContentLength
        {
            get
            {
                // Holds -1 when the request gives no length, for example with chunked transfer
                // encoding.
                return request.ContentLength64;
            }
        }

        /// <summary>
        /// Gets the MIME content type for the body data included in the request.
        /// </summary>
        public override string ContentType
        {
            get
            {
                return request.ContentType;
            }
        }

        /// <summary>
        /// Gets all HTTP headers of the request.
        /// </summary>
        public override IDictionary<string, string> Headers 
        { 
            get 
            {
                return headers;
            } 
        }

        /// <summary>
        /// Gets the HTTP method specified by the client.
        /// </summary>
        public override string HttpMethod 
        { 
            get 
            {
                return request.HttpMethod;
            } 
        }

        /// <summary>
        /// Gets a stream to reads body data included in the request.
        /// </summary>
        public override Stream InputStream 
        {
            get
            {
                return request.InputStream;
            }
        }

        /// <summary>
        /// Gets a raw URL specified by the client.
        /// </summary>
        public override string RawUrl 
        {
            get
            {
                return request.RawUrl;
            }
        }

        /// <summary>
        /// Gets a User-Agent header of the request.
        /// </summary>
        public override string UserAgent
        {
            get
            {
                return request.UserAgent;
            }
        }

        /// <summary>
        /// Converts <see cref="System.Collections.Specialized.NameValueCollection"/> to <see cref="IDictionary{TKey, TValue}"/>.
        /// Helps to avoid header name comparisons issues.
        /// </summary>
        /// <param name="headers">this.request headers.</param>
        /// <returns>IDictionary instance with the request headers.</returns>
        private IDictionary<string, string> getHeaders(System.Collections.Specialized.NameValueCollection headers)
        {
            // Header names are compared ignoring case, so "content-type" and "Content-Type" find
            // the same entry.
            IDictionary<string, string> h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            foreach (string name in headers.Keys)
            {
                // A NameValueCollection indexer returns repeated values of one name joined by
                // commas, so each name lands here once with all its values; the check only guards
                // against names that differ just by case.
                if (!h.ContainsKey(name)) h.Add(name, headers[name]);
            }

            return h;
        }
    }
}
