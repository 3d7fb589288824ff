using System;
using System.IO;
using System.Text;

using GalsaZa.WebDAV.Server;

namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// Provides interface to hold the WebDAV response.
    /// </summary>
    public interface IResponse
    {
        #region Public Properties
        /// <summary>
        /// Integer status code (200, 404, 500, etc.) to be sent in a response.
        /// </summary>
        int StatusCode { get; set; }

        /// <summary>
        /// Status description to be sent along with the response.
        /// </summary>
        String StatusDescription { set; }

        /// <summary>
        /// MIME type of an information to be sent.
        /// </summary>
        string ContentType { set; }

        /// <summary>
        /// Encoding to be used for text conversions.
        /// </summary>
        Encoding ContentEncoding { set; }

        /// <summary>
        /// Length of a body to be sent.
        /// </summary>
        long ContentLength { set; }

        /// <summary>
        /// Stream containing the response body.
        /// </summary>
        Stream OutputStream { get; }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Adds a new header entry to the response header.
        /// </summary>
        /// <param name="name">Header name (example: Content-Type).</param>
        /// <param name="value">Header value (example: text/xml).</param>
        void AddHeader(string name, string value);

        /// <summary>
        /// Clears out the response (headers and body) completely.
        /// </summary>
        void Clear();
        #endregion Public Methods
    }
}
