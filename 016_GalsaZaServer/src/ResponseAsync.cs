using System;
using System.IO;
using System.Text;

namespace GalsaZa.Server
{
    /// <summary>
    /// Implementation is responsible for writing the response of an HTTP request.
    /// </summary>
    public abstract class ResponseAsync
    {
        /// <summary>
        /// Gets or sets the HTTP status code.
        /// </summary>
        public abstract int StatusCode
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the status description to use when sending the response.
        /// </summary>
        public abstract string StatusDescription
        {
            // Write-only like ContentType, ContentEncoding and ContentLength, so a value set here
            // cannot be read back.
            set;
        }

        /// <summary>
        /// Sets the MIME type being sent to the client.
        /// </summary>
        public abstract string ContentType
        {
            set;
        }

        /// <summary>
        /// Sets the text encoding of the output being sent to the client.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"><paramref name="value"/> is null</exception>
        public abstract Encoding ContentEncoding
        {
            // Null is rejected with ArgumentNullException.
            set;
        }

        /// <summary>
        /// Sets the content length of the output being sent to the client.
        /// </summary>
        public abstract long ContentLength
        {
            // Once set, it must match the bytes written to OutputStream, or the client will
            // misread the response.
            set;
        }

        /// <summary>
        /// Gets the output stream stream.
        /// </summary>
        public abstract Stream OutputStream
        {
            // Headers, status and content type must all be set before writing here, because
            // AddHeader throws once the response has started.
            get;
        }

        /// <summary>
        /// Adds an HTTP header to the output stream.
        /// </summary>
        /// <param name="name">The name of the header to add.</param>
        /// <param name="value">The value of the header.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="name"/> is null.</exception>
        /// <exception cref="System.InvalidOperationException">Headers cannot be added because response already started to respond.</exception>
        public abstract void AddHeader(string name, string value);

        /// <summary>
        /// Clears all buffered content from the output stream.
        /// </summary>
        /// <exception cref="System.Net.HttpListenerException"><see cref="ResponseAsync.OutputStream"/> is closed or  inaccessible because of an inappropriate response state, such as sending cached content.</exception>
        /// <exception cref="ObjectDisposedException">This implementation was disposed.</exception>
        public abstract void Clear();

        /// <summary>
        /// Gets whether client is connected.
        /// </summary>
        /// <exception cref="ObjectDisposedException">This implementation was disposed.</exception>
        /// <value>true if client is still connected to the server; otherwise, <see langword="false"/>.</value>
        public abstract bool IsClientConnected
        {
            // Throws ObjectDisposedException after disposal, so check it only while the response
            // is still alive.
            get;
        }
    }
}
