using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using GalsaZa.Server;

namespace HttpListenerBridge
{
    internal class HttpListenerRequestAsync : RequestAsync
    {
        private readonly HttpListenerRequest request;

        private readonly HttpListenerPrefixCollection prefixes;

        private readonly IDictionary<string, string> headers;

        private string applicationPath;

        public HttpListenerRequestAsync(HttpListenerRequest request, HttpListenerPrefixCollection prefixes)
        {
            this.request = request;
            this.prefixes = prefixes;
            // Headers are copied once, at construction, into a dictionary that ignores case.
            this.headers = this.ConvertHeaders(this.request.Headers);
            // Adds User-Agent only when the copied headers lack it, so an existing value is never
            // overwritten.
            if (request.UserAgent != null && !this.Headers.ContainsKey("User-Agent"))
            {
                this.Headers.Add("User-Agent", request.UserAgent);
            }
        }

        /// <summary>
        /// Gets protocol, host and port part from URL.
        /// E.g. http://localhost
        /// </summary>
        public override string UrlPrefix
        {
            // Port 80 is left out whatever the scheme, so a request on https with port 80 gets no
            // port suffix, while https on 443 keeps ":443".
            get => this.request.Url.Scheme + "://" + this.request.Url.Host + ( this.request.Url.Port == 80 ? string.Empty : ":" + this.request.Url.Port.ToString() );
        }

        /// <summary>
        /// Gets path to the application root folder, e.g. "/webdav/".
        /// </summary>
        public override string ApplicationPath
        {
            get
            {
                // Resolved lazily and cached. The prefixes are read on first access only.
                if (this.applicationPath == null)
                {
                    this.applicationPath = PathResolver.FindApplicationPath(this.request.RawUrl, this.prefixes);
                }
                return this.applicationPath;
            }
        }

        /// <summary>
        /// A character encoding that is used for this request.
        /// </summary>
        public override System.Text.Encoding ContentEncoding { get => this.request.ContentEncoding; }

        /// <summary>
        /// The size of the body data included with the request. Value is -1 if no Content-Length header is set.
        /// </summary>
        public override long ContentLength { get => this.request.ContentLength64; }

        /// <summary>
        /// The MIME type of the body data included with the request.
        /// </summary>
        public override string ContentType { get => this.request.ContentType; }

        /// <summary>
        /// Gets HTTP headers as a collection of name and value string pairs.
        /// </summary>
        public override IDictionary<string, string> Headers { get => this.headers; }

        /// <summary>
        /// Gets the HTTP method specified by the client. 
        /// </summary>
        public override string HttpMethod { get => this.request.HttpMethod; }

        /// <summary>
        /// A stream from which the request body can be read.
        /// </summary>
        public override Stream InputStream { get => this.request.InputStream; }

        /// <summary>
        /// The raw URL specified by the client.
        /// </summary>
        public override string RawUrl { get => this.request.RawUrl; }

        /// <summary>
        /// The User-Agent header information. 
        /// </summary>
        public override string UserAgent { get => this.request.UserAgent; }

        private IDictionary<string, string> ConvertHeaders(System.Collections.Specialized.NameValueCollection source)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // Keys from NameValueCollection are unique already, but the case-insensitive
            // dictionary could still see two keys that differ only by case. The first one is kept,
            // and a later duplicate is ignored rather than throwing.
            foreach (string key in source.Keys)
            {
                if (!result.ContainsKey(key))
                    result.Add(key, source[key]);
            }

            return result;
        }
    }
}
