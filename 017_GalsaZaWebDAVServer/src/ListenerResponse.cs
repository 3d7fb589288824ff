/*
 * Adapts an HttpListenerResponse to IResponse; every member forwards straight to the wrapped
 * response, and most of them are write-only.
 */
using System.Net;
using System.IO;
using System.Text;

namespace GalsaZa.WebDAV.Server
{
    internal class ListenerResponse : IResponse
    {
        readonly HttpListenerResponse response;
        /// <summary>
        /// Stored by the constructor; nothing in this class reads it.
        /// </summary>
        readonly string compress;          

        public ListenerResponse(HttpListenerResponse response, string compress)
        {
            this.response = response;
            this.compress = compress;
        }

        #region IResponse Members

        public void AddHeader(string name, string value)
        {
            response.AddHeader(name, value);
        }

        public Encoding ContentEncoding
        {
            set
            {
                response.ContentEncoding = value;
            }
        }

        public string ContentType
        {
            set
            {
                response.ContentType = value;
            }
        }

        public long ContentLength
        {
            set
            {
                // HttpListenerResponse expects this to be set before the body starts being sent.
                response.ContentLength64 = value;
            }
        }

        public Stream OutputStream
        {
            get { return response.OutputStream; }
        }

        public int StatusCode
        {
            get
            {
                // Read back from the wrapped response, so it reflects the last value that was set.
                return response.StatusCode;
            }
            set
            {
                response.StatusCode = value;
            }
        }

        public string StatusDescription
        {
            set
            {
                response.StatusDescription = value;
            }
        }

        #endregion

        public void Clear()
        {
            // Only turns off chunked sending; headers, status and any body already written stay as
            // they are.
            response.SendChunked = false;
        }
    }
}
