/*
 * Wraps listener streams so a HttpListenerException from the underlying stream never reaches the
 * caller: a failed read ends as if the body were finished, and writes are dropped after the first
 * failed one.
 */
using System.IO;
using System.Net;
using GalsaZa.WebDAV.Server.Impl;

namespace HttpListenerBridge
{
    internal class SafeReadStream : StreamAdaptorBase
    {
        public SafeReadStream(Stream stream) : base(stream)
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            try
            {
                return base.Read(buffer, offset, count);
            }
            catch (HttpListenerException)
            {
                // Returning 0 tells the reader the stream has ended.
                return 0;
            }
        }
    }

    internal class SafeWriteStream : StreamAdaptorBase
    {
        /// <summary>
        /// Indicates if the client connection is open.
        /// </summary>
        private bool _isClientConnected = true;

        internal bool IsConnected => _isClientConnected;

        public SafeWriteStream(Stream outputStream) : base(outputStream)
        {
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!IsConnected)
            {
                return;
            }

            try
            {
                base.Write(buffer, offset, count);
            }
            catch (HttpListenerException)
            {
                // The flag is never reset, so all later writes return at once, and the response's
                // IsClientConnected then reports false.
                _isClientConnected = false;
            }
        }
    }
}
