namespace HttpListenerBridge
{
    using GalsaZa.Server;
    using System.Net;

    internal class HttpListenerResponseAsync : ResponseAsync
    {
        private readonly HttpListenerResponse response;

        private SafeWriteStream outputStream;

        public HttpListenerResponseAsync(HttpListenerResponse response)
        {
            this.response = response;
        }

        /// <summary>
        /// Add provided header to the response. If the header with such name already exists, concatenate its values.
        /// </summary>
        /// <param name="name">Header name.</param>
        /// <param name="value">Header value.</param>
        public override void AddHeader(string name, string value)
        {
            // The indexer returns null when the header is missing.
            if (this.response.Headers[name] == null)
            {
                this.response.AddHeader(name, value);
            }
            else if (this.response.Headers[name] != value)
            {
                this.response.Headers[name] = this.response.Headers[name] + ", " + value;
            }
        }

        /// <summary>
        /// Gets or sets the encoding for the output stream.
        /// </summary>
        public override System.Text.Encoding ContentEncoding { set => this.response.ContentEncoding = value; }

        /// <summary>
        /// Gets or sets the MIME type of the output stream.
        /// </summary>
        public override string ContentType { set => this.response.ContentType = value; }

        /// <summary>
        /// Gets or sets the size of the body data included with the response.
        /// </summary>
        public override long ContentLength { set => this.response.ContentLength64 = value; }

        /// <summary>
        /// Gets the output stream. 
        /// </summary>
        public override System.IO.Stream OutputStream
        {
            get
            {
                // Wrapped once and reused, so the connection flag stays on one stream instance for
                // the whole response.
                if (this.outputStream == null)
                {
                    this.outputStream = new SafeWriteStream(this.response.OutputStream);
                }
                return this.outputStream;
            }
        }

        /// <summary>
        /// Gets or sets the HTTP status code to be returned to the client.
        /// </summary>
        public override int StatusCode { get => this.response.StatusCode; set => this.response.StatusCode = value; }

        /// <summary>
        /// Gets or sets the HTTP status description.
        /// </summary>
        public override string StatusDescription { set => this.response.StatusDescription = value; }

        /// <summary>
        /// Clear the output stream.
        /// </summary>
        public override void Clear()
        {
            // Only turns off chunked sending. Bytes already written to the output stream are left
            // as they are.
            this.response.SendChunked = false;
        }

        /// <summary>
        /// Until the output stream has been requested, nothing has been written, so the client
        /// counts as connected.
        /// </summary>
        public override bool IsClientConnected { get => this.outputStream == null || this.outputStream.IsConnected; }
    }
}
