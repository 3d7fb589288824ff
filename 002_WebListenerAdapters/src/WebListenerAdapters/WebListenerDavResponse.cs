/*
 * Forwards the WebDAV engine's response settings to a listener response. The status, content type,
 * reason phrase and headers are assigned directly. Content length is mapped so that a negative
 * value means unknown.
 */
using System;
using System.Text;
using System.IO;
using GalsaZa.WebDAV.Server.Extensibility;
using Microsoft.Net.Http.Server;

namespace WebListenerAdapters
{
    internal class WebListenerDavResponse : DavResponse
    {
        private Response m_response;

        internal WebListenerDavResponse(Response response)
        {
            this.m_response = response;
        }

        #region DavResponse

        public override Encoding ContentEncoding
        {
            set
            {
                // Set by client.
            }
        }

        public override string ContentType
        {
            set { this.m_response.ContentType = value; }
        }

        public override long ContentLength
        {
            set
            {
                // Any negative length clears the header value, leaving the length unspecified.
                if (value < 0)
                {
                    this.m_response.ContentLength = null;
                }
                else
                {
                    this.m_response.ContentLength = value;
                }
            }
        }

        public override bool KeepAlive
        {
            get
            {
                // True only when the response's own Connection header is keep-alive, compared
                // without regard to case.
                return "keep-alive".Equals(m_response.Headers["Connection"], StringComparison.OrdinalIgnoreCase);
            }
        }

        public override Stream OutputStream
        {
            get { return this.m_response.Body; }
        }

        public override int StatusCode
        {
            get { return this.m_response.StatusCode; }
            set { this.m_response.StatusCode = value; }
        }

        public override string ReasonPhrase
        {
            set { this.m_response.ReasonPhrase = value; }
        }

        public override void AddHeader(string name, string value)
        {
            // Appends rather than replaces, so calling it twice with the same name leaves both
            // values on the response.
            this.m_response.Headers.Append(name, value);
        }
        
        public override void Clear()
        {
            //Not supported in web listener. For detailes see: https://aspnetwebstack.codeplex.com/workitem/2368
        }

        #endregion

    }
}
