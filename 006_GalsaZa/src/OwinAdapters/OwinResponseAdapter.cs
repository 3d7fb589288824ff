using Microsoft.Owin;
using GalsaZa.Server;
using System;
using System.Text;
using System.IO;

namespace OwinAdapters
{
    /// <summary>
    /// Implementation of Owin response. 
    /// </summary>
    internal class OwinResponseAdapter : ResponseAsync
    {
        #region InContructor
        private bool _contentLengthSetted = false;
        private Encoding _contentEncoding;
        private readonly IOwinResponse _response;
        #endregion InContructor

        #region Contructor
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="response">OwinResponse object.</param>
        public OwinResponseAdapter(IOwinResponse response)
        {
            _response = response;
        }
        #endregion Contructor

        #region Properties

        /// <summary>
        /// HTTP status code. 
        /// </summary>
        public override int StatusCode
        {
            get
            {
                return _response.StatusCode;
            }
            set
            {
                _response.StatusCode = value;
            }
        }

        /// <summary>
        /// HTTP status description. 
        /// </summary>
        public override string StatusDescription 
        { 
            set 
            {
                _response.ReasonPhrase = value;
            } 
        }

        /// <summary>
        /// Gets or sets Content-Encoding of the content body of the response.
        /// </summary>
        public override Encoding ContentEncoding
        {
            set 
            {
                // Keeps the encoding and writes its HeaderName, such as "utf-8", as a charset on Content-Type.
                _contentEncoding = value;
                if (!string.IsNullOrEmpty(_response.ContentType))
                    _response.ContentType = WithCharset(_response.ContentType);
            }
        }
        /// <summary>
        /// Gets or sets mime type of the content body of the response.
        /// </summary>
        public override string ContentType 
        { 
            set 
            {
                _response.ContentType = WithCharset(value);
            } 
        }

        private string WithCharset(string contentType)
        {
            if (_contentEncoding == null || string.IsNullOrEmpty(contentType)
                || contentType.IndexOf("charset", StringComparison.OrdinalIgnoreCase) >= 0)
                return contentType;
            return contentType + "; charset=" + _contentEncoding.HeaderName;
        }

        /// <summary>
        /// Gets or sets mime length of the content body of the response.
        /// </summary>
        public override long ContentLength 
        { 
            set 
            {
                // Only the first value is written; later sets are ignored, so a length fixed early
                // is not overwritten by a later call.
                if (!_contentLengthSetted)
                    _response.ContentLength = value;
                
                _contentLengthSetted = true;
            } 
        }

        /// <summary>
        /// Adds Header to response headers.
        /// </summary>
        /// <param name="name">Header name.</param>
        /// <param name="value">Header value.</param>
        public override void AddHeader(string name, string value)
        {
            // Set replaces any existing value for the name, so calling this twice with one name
            // keeps only the last value.
            _response.Headers.Set(name, value);
        }

        /// <summary>
        /// Stream that contains response body content.
        /// </summary>
        public override Stream OutputStream
        {
            get
            {
                return _response.Body;
            }
        }

        /// <summary>
        /// Clears the response stream's data without closing the stream.
        /// </summary>
        public override void Clear()
        {            
        }

        /// <summary>
        /// Gets a value that indicates whether the client is still connected to the server.
        /// </summary>
        public override bool IsClientConnected
        {
            get 
            {
                // True while the request's call cancellation token has not been signalled.
                return !_response.Context.Request.CallCancelled.IsCancellationRequested;
            }
        }
        #endregion Properties
    }
}
