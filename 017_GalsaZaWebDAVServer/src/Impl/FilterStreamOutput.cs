/*
 * Counts and holds back response output when content-length calculation or output logging is on,
 * and otherwise passes writes straight to the wrapped stream. In buffering mode, writes go to an
 * in-memory stream and flushes are ignored. The held bytes reach the wrapped stream only when
 * FinishWriting, FinishWritingAsync or Dispose is called. OutputContentLength gives the total byte
 * count, which can be set as Content-Length before the body is sent.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable 1591

namespace GalsaZa.WebDAV.Server.Impl
{
    /// <summary>
    /// Calculates output content length.
    /// </summary>
    class FilterStreamOutput : StreamAdaptorBase
    {
        MemoryStream memoryStream;//Must be disposed!
        internal bool CalcContentLength { get; set; }

        long outputContentLength;
        /// <summary>
        /// The initializer is overwritten by the constructor, so the value passed in is always the
        /// one used.
        /// </summary>
        readonly bool logOutput = true;

        public long OutputContentLength
        {
            get { return outputContentLength; }
        }

        public FilterStreamOutput(Stream stream, bool calculateContentLength, bool logOutput) : base(stream)
        {
            CalcContentLength = calculateContentLength;
            this.logOutput = logOutput;
        }

        bool disposed = false;

        public async override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            if (!CalcContentLength && !logOutput)
            {
                await base.WriteAsync(buffer, offset, count, cancellationToken);
            }
            else
            {
                // The buffer is created on the first write after construction or after a finish.
                // The count is reset at the same point, so bytes already sent are not counted
                // again.
                if (this.memoryStream == null)
                {
                    this.memoryStream = new MemoryStream();
                    this.outputContentLength = 0;
                }

                // Adds count, not the buffer length; for example, writes of 100 and then 50 bytes
                // give 150.
                outputContentLength += count;
                await this.memoryStream.WriteAsync(buffer, offset, count);
            }
        }

        public override void Write(byte[] buffer,  int offset,  int count)
        {
            if (!CalcContentLength && !logOutput)
            {
                base.Write(buffer, offset, count);
            }
            else
            {
                if (this.memoryStream == null)
                {
                    this.memoryStream = new MemoryStream();
                    this.outputContentLength = 0;
                }

                outputContentLength += count;
                this.memoryStream.Write(buffer, offset, count);
            }
        }

        public async override Task FlushAsync(CancellationToken cancellationToken)
        {
            // In buffering mode the bytes have not reached the wrapped stream yet, so flushing it
            // would send nothing.
            if (!CalcContentLength && !logOutput)
            {
                await base.FlushAsync(cancellationToken);
            }
        }

        public override void Flush()
        {
            if (!CalcContentLength && !logOutput)
            {
                base.Flush(); 
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposed) return;

            // Pushes out any held bytes before the base disposes the wrapped stream; afterwards
            // they could no longer be written.
            FinishWriting();

            base.Dispose(disposing);

            disposed = true;
        }

        internal void FinishWriting()
        {
            if (this.memoryStream != null)
            {
                try
                {
                    // WriteTo copies the entire buffer regardless of its current position, so no
                    // rewind is needed here.
                    this.memoryStream.WriteTo(UnderlyingStream);
                }finally
                {
                    // Disposing and clearing the buffer in finally releases it even if the copy
                    // throws, and it makes a second finish call do nothing.
                    this.memoryStream.Dispose();
                    this.memoryStream = null;
                }
            }
        }

        internal async Task FinishWritingAsync()
        {
            if (this.memoryStream != null)
            {
                try
                {
                    // After writes the position is at the end, and CopyToAsync copies from the
                    // current position, so without this rewind nothing would be sent.
                    this.memoryStream.Position = 0;
                    await this.memoryStream.CopyToAsync(UnderlyingStream);
                }
                finally
                {
                    this.memoryStream.Dispose();
                    this.memoryStream = null;
                }
            }
        }

        public override string ToString()
        {
            // Shows only bytes that are still held; after a finish the buffer is null and this
            // returns an empty string.
            return memoryStream != null ? new string(Encoding.UTF8.GetChars(memoryStream.ToArray())) : string.Empty;
        }
    }
}
