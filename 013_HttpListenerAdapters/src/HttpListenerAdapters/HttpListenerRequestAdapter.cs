/*
 * Adapts an HttpListenerRequest to the RequestAsync shape the server works with. Most members pass
 * through to the wrapped request, but headers are copied once into a case-insensitive dictionary
 * when the adapter is built. The application path is resolved on first use from the raw URL and
 * the listener's prefixes, then cached.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using GalsaZa.Server;
using System.Collections.Specialized;

//Temporarily disabling obsolete warnings.
#pragma warning disable 612

namespace HttpListenerAdapters
{
    /// <summary>
    /// Converts HttpListenerRequest to GalsaZa.Server.RequestAsync.
    /// </summary>
    internal class HttpListenerRequestAdapter : RequestAsync
    {
        readonly HttpListenerRequest request;
        readonly HttpListenerPrefixCollection prefixes;
        /// <summary>
        /// Built once in the constructor; later changes to the underlying request headers are not
        /// seen here.
        /// </summary>
        readonly IDictionary<string, string> headers;
        /// <summary>
        /// Null until ApplicationPath is first read.
        /// </summary>
        string applicationPath;

        public HttpListenerRequestAdapter(HttpListenerRequest request, HttpListenerPrefixCollection prefixes)
        {
            this.request = request;
            this.prefixes = prefixes;
            this.headers = GetHeaders(request.Headers);
            // The dictionary ignores case, so a header such as "user-agent" already present stops
            // this from adding a second copy.
            if (request.UserAgent != null && !Headers.ContainsKey("User-Agent")) Headers.Add("User-Agent", request.UserAgent);
        }

        public override string UrlPrefix
        {
            get
            {
                return request.Url.Scheme + "://" + request.Url.Host + (request.Url.Port == 80 ? string.Empty : ":" + request.Url.Port);
            }
        }

        public override string ApplicationPath
        {
            get
            {
                if (applicationPath == null)
                {
                    applicationPath = ApplicationPathResolver.ResolveApplicationPath(request.RawUrl, prefixes);
                }
                return applicationPath;
            }
        }

        public override Encoding ContentEncoding
        {
            get
            {
                return request.ContentEncoding;
            }
        }

        public override long ContentLength
        {
            get
            {
                return request.ContentLength64;
            }
        }

        public override string ContentType
        {
            get
            {
                return request.ContentType;
            }
        }

        public override IDictionary<string, string> Headers
        {
            get
            {
                return headers;
            }
        }

        public override string HttpMethod
        {
            get
            {
                return request.HttpMethod;
            }
        }

        public override System.IO.Stream InputStream
        {
            get
            {
                return request.InputStream;
            }
        }

        public override string RawUrl
        {
            get
            {
                return request.RawUrl;
            }
        }

        public override string UserAgent
        {
            get
            {
                return request.UserAgent;
            }
        }

        IDictionary<string, string> GetHeaders(NameValueCollection headers)
        {
            Dictionary<string, string> headersDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var key in headers.Keys)
            {
                // If two keys differ only in case, the first one keeps its value and the later one
                // is skipped rather than throwing on Add.
                if (!headersDic.ContainsKey(key as string)) headersDic.Add(key as string, headers[key as string]);
            }
            return headersDic;
        }

    }
}
