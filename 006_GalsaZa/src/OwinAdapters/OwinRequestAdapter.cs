using Microsoft.Owin;
using GalsaZa.Server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace OwinAdapters
{
    /// <summary>
    /// Implementation of Owin request. 
    /// </summary>
    internal class OwinRequestAdapter : RequestAsync
    {
        #region InContructor

        private readonly IOwinRequest _request;
        private readonly IDictionary<string, string> _headers;

        #endregion InContructor

        #region Contructor

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="request">OwinRequest object.</param>
        public OwinRequestAdapter(IOwinRequest request)
        {
            _request = request;
            // Headers are copied once here, so later changes to the OWIN header collection are not
            // seen through Headers.
            _headers = GetIDictionaryFromOwinRequestHeaders(request.Headers);
        }
        #endregion Contructor

        #region Properties

        /// <summary>
        /// Full raw URL including query string in canonical form.
        /// </summary>
        public override string RawUrl
        {
            get
            {
                return _request.Uri.AbsoluteUri;
            }
        }

        /// <summary>
        /// Returns URL prefix that includes web dav protocol (http or https), host,
        /// port and root path (application path).
        /// </summary>
        /// <example>http://localhost/webdav/</example> 
        public override string UrlPrefix
        {
            get 
            {
                return string.Concat(_request.Uri.Scheme, "://", _request.Uri.Host, (_request.Uri.Port == 80 ? string.Empty : ":" + _request.Uri.Port));
            }
        }

        /// <summary>
        /// Returns root path (application path).
        /// </summary>
        public override string ApplicationPath
        {
            get 
            {
                return _request.PathBase.Value;
            }
        }

        /// <summary>
        /// The HTTP data transfer method (such as PUT, GET, LOCK, PROPFIND, etc.) used by the client.
        /// </summary>
        public override string HttpMethod
        {
            get 
            {
                return _request.Method;
            }
        }

        /// <summary>
        /// Returns headers collection Dictionary.
        /// </summary>
        public override IDictionary<string, string> Headers
        {
            get { return _headers;}
        }

        /// <summary>
        /// The MIME type of the body of the request.
        /// </summary>
        public override string ContentType
        {
            get { return _request.ContentType; }
        }

        /// <summary>
        /// Content-Encoding of the body of the request.
        /// </summary>
        public override Encoding ContentEncoding
        {
            get
            {
                if (_request.Headers.ContainsKey("Content-Encoding"))
                {
                    // The header value is passed as an encoding name to Encoding.GetEncoding,
                    // which throws if the value is not a known encoding name.
                    return Encoding.GetEncoding(_request.Headers.Get("Content-Encoding"));
                }
                // With no Content-Encoding header the body is read as UTF-8.
                return Encoding.UTF8;
                
            }
        }

        /// <summary>
        /// The MIME length of the body of the request.
        /// </summary>
        public override long ContentLength
        {
            // Returns -1 when Content-Length is absent, as for a chunked body, meaning the length
            // is unknown; a non-numeric value throws.
            get { string contentLength = _request.Headers.Get("Content-Length"); return contentLength == null ? -1 : long.Parse(contentLength); }
        }

        /// <summary>
        /// Stream that contains request body content.
        /// </summary>
        public override Stream InputStream
        {
            get { return _request.Body; }
        }

        /// <summary>
        /// Returns User-Agent request header.
        /// </summary>
        public override string UserAgent
        {
            get 
            {
                return _request.Headers.Get("User-Agent");
            }
        }

        #endregion Properties

        #region Methods

        private IDictionary<string, string> GetIDictionaryFromOwinRequestHeaders(IHeaderDictionary headerDictionary)
        {
            // Keys compare case-insensitively, so "content-type" and "Content-Type" find the same
            // entry, as HTTP header names require.
            Dictionary<string, string> dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, string[]> i in headerDictionary)
            {
                // A key that differs only by case from one already added is skipped, so the first
                // one seen wins.
                if (!dict.ContainsKey(i.Key))
                    dict.Add(i.Key, string.Join(",", i.Value));
            } 
            return dict;
        }

        #endregion Methods
    }
}
