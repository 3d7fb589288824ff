/*
 * Adapts an HttpListenerResponse to the ResponseAsync shape, passing header, status and content
 * settings straight through to the wrapped response. The output stream is wrapped lazily in a
 * ListenerWriteStream, and that single wrapper also backs IsClientConnected.
 */
using System.IO;
using System.Text;
using GalsaZa.Server;

//Temporarily disabling obsolete warnings.
#pragma warning disable 612

namespace HttpListenerAdapters
{
    /// <summary>
    /// Converts HttpListenerResponse to GalsaZa.Server.ResponseAsync.
    /// </summary>
    internal class HttpListenerResponseAdapter : ResponseAsync
    {
        readonly System.Net.HttpListenerResponse response;
        /// <summary>
        /// Stays null until OutputStream is first read; IsClientConnected depends on this.
        /// </summary>
        ListenerWriteStream outputStreamAdaptor;

        public HttpListenerResponseAdapter(System.Net.HttpListenerResponse response)
        {
            this.response = response;
        }

        public override void AddHeader(string header, string value)
        {
            response.AddHeader(header, value);
        }

        public override Encoding ContentEncoding
        {
            set
            {
                response.ContentEncoding = value;
            }
        }

        public override string ContentType
        {
            set
            {
                response.ContentType = value;
            }
        }

        public override long ContentLength
        {
            set
            {
                response.ContentLength64 = value;
            }
        }

        /// <summary>
        /// Returns the listener's stream wrapped in ListenerWriteStream, so a write after the
        /// client disconnects is absorbed.
        /// </summary>
        public override Stream OutputStream
        {
            get
            {
                // The same wrapper is returned on every call, so its disconnect flag is kept in
                // one place.
                if (outputStreamAdaptor == null)
                    outputStreamAdaptor = new ListenerWriteStream(response.OutputStream);
                return outputStreamAdaptor;
            }
        }

        public override int StatusCode
        {
            get
            {
                return response.StatusCode;
            }
            set
            {
                response.StatusCode = value;
            }
        }

        public override string StatusDescription
        {
            set
            {
                response.StatusDescription = value;
            }
        }

        public override void Clear()
        {
            //This flag prevents http completion error in .Net 2.0
            response.SendChunked = false;
        }

        public override bool IsClientConnected
        {
            get
            {
                // Before any output stream is requested this reports connected; afterwards it
                // follows the wrapper's flag, which becomes false once a write throws
                // HttpListenerException.
                return outputStreamAdaptor == null || outputStreamAdaptor.IsConnected;
            }
        }
    }
}
