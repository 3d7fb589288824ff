/*
 * Passes reads through to a wrapped stream and, when input logging is on, keeps a copy of every
 * byte read so that ToString can return the request body seen so far as UTF-8 text. The copy
 * follows the caller's reads, so only the part of the body that has actually been read is
 * captured.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable 1591

namespace GalsaZa.WebDAV.Server.Impl
{
    class FilterStreamInput : StreamAdaptorBase
    {
        readonly MemoryStream memoryStream;//Must be disposed!

        bool disposed = false;

        public FilterStreamInput(Stream stream, bool logInput) : base(stream)
        {
            // The memory stream exists only when logging; a null field means logging is off for
            // Read, ReadAsync, ToString and Dispose.
            if (logInput)
            {
                this.memoryStream = new MemoryStream();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposed) return;

            if (memoryStream != null)
            {
                memoryStream.Dispose();
            }
            base.Dispose(disposing);

            disposed = true;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int res = base.Read(buffer, offset, count);
            if (memoryStream != null) 
            { 
                // Copies res rather than count, so a short read records only the bytes returned,
                // and a zero-byte read at end of stream adds nothing.
                memoryStream.Write(buffer, offset, res); 
            }

            return res;
        }

        public async override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            int res = await base.ReadAsync(buffer, offset, count, cancellationToken);
            if (memoryStream != null)
            {
                await memoryStream.WriteAsync(buffer, offset, res, cancellationToken);
            }

            return res;
        }

        public override string ToString()
        {
            // Decodes the whole copy from its start, whatever its position; returns an empty
            // string when logging is off.
            return memoryStream != null ? new string(Encoding.UTF8.GetChars(memoryStream.ToArray())) : string.Empty;
        }
    }
}
