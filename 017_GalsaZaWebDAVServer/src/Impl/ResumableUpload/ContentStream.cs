/*
 * Exposes one part of a multipart POST body as a forward-only, read-only stream. Read and
 * ReadAsync go to the PostReader's boundary-limited reads. Position, Seek, SetLength and Write
 * throw NotSupportedException, and Flush does nothing. Length returns the value given at
 * construction and is not checked against the bytes actually read.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Impl.ResumableUpload
{
    /// <summary>
    /// Read-only stream over the content of the current multipart part; it ends at the part's boundary.
    /// </summary>
    internal class ContentStream : Stream
    {
        /// <summary>
        /// Reads advance the position of this shared reader within the request body.
        /// </summary>
        private readonly PostReader reader;
        private readonly long length;

        public ContentStream(PostReader reader, long length)
        {
            this.reader = reader;
            this.length = length;
        }

        public override bool CanRead { get { return true; } }

        public override bool CanSeek { get { return false; } }

        public override bool CanWrite { get { return false; } }

        /// <summary>
        /// The stream reports a length even though it cannot seek; the value is whatever the
        /// creator passed.
        /// </summary>
        public override long Length { get { return length; } }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Under the Stream contract, callers treat a return of 0 as the end of the part.
            return reader.ReadTillBoundary(buffer, offset, count);
        }

        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return await reader.ReadTillBoundaryAsync(buffer, offset, count);
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
