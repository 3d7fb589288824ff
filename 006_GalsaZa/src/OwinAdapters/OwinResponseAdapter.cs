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
                // Writes the encoding's HeaderName, such as "utf-8", into the Content-Encoding
                // header rather than setting a charset on Content-Type.
                _response.Headers.Set("Content-Encoding", value.HeaderName);
            }
        }
        /// <summary>
        /// Gets or sets mime type of the content body of the response.
        /// </summary>
        public override string ContentType 
        { 
            set 
            {
                _response.ContentType = value;
            } 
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
                // True only when the response's own Connection header is "keep-alive", compared
                // ignoring case; it reads the outgoing header, not the socket state, so it is
                // false when the header is not set.
                return ("keep-alive").Equals(_response.Headers.Get("Connection"), StringComparison.InvariantCultureIgnoreCase);
            }
        }
        #endregion Properties
    }
}
