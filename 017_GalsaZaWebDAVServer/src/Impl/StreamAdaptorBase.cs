/*
 * Base class for streams that wrap another stream. Capabilities, Length, Position, Flush, Read,
 * Write, Seek and SetLength, plus the async read, write and flush overloads, all go directly to
 * UnderlyingStream. A derived class therefore overrides only the members whose behaviour it
 * changes. Disposing the adaptor also disposes the wrapped stream, so the adaptor owns it.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Impl
{
    /// <summary>
    /// Stream that passes every call to the stream it wraps; derived streams override what they change.
    /// </summary>
    public abstract class StreamAdaptorBase : Stream
    {
        protected StreamAdaptorBase(Stream stream)
        {
            UnderlyingStream = stream;
        }

        /// <summary>
        /// This is set once in the constructor and is not null-checked, so a null stream fails on
        /// the first member that uses it.
        /// </summary>
        protected Stream UnderlyingStream { get; private set; }

        public override bool CanRead { get { return UnderlyingStream.CanRead; } }

        public override bool CanSeek { get { return UnderlyingStream.CanSeek; } }

        public override bool CanWrite { get { return UnderlyingStream.CanWrite; } }

        public override long Length { get { return UnderlyingStream.Length; } }

        public override long Position
        {
            get { return UnderlyingStream.Position; }
            set { UnderlyingStream.Position = value; }
        }

        public override void Flush()
        {
            UnderlyingStream.Flush();
        }

        public override Task FlushAsync(CancellationToken cancellationToken)
        {
            return UnderlyingStream.FlushAsync(cancellationToken);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return UnderlyingStream.Read(buffer, offset, count);
        }

        /// <summary>
        /// The async overloads forward directly to the wrapped stream. A derived class that
        /// overrides only Read or Write must also override ReadAsync or WriteAsync for async
        /// callers to see its change.
        /// </summary>
        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return UnderlyingStream.ReadAsync(buffer, offset, count, cancellationToken);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            UnderlyingStream.Write(buffer, offset, count);
        }

        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return UnderlyingStream.WriteAsync(buffer, offset, count, cancellationToken);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return UnderlyingStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            UnderlyingStream.SetLength(value);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The wrapped stream is disposed only on an explicit Dispose, not from a
                // finalizer.
                UnderlyingStream.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
