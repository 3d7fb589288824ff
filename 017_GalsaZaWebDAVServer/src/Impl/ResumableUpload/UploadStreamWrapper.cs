using System.IO;

namespace GalsaZa.WebDAV.Server.Impl.ResumableUpload
{
    /// <summary>
    /// This stream is used internally to be able to return the length in advance.
    /// </summary>
    internal class UploadStreamWrapper : StreamAdaptorBase
    {
        private readonly long length;

        /// <summary>
        /// Length reports the size passed in, not the inner stream's length. Only the synchronous
        /// Read advances position.
        /// </summary>
        public UploadStreamWrapper(Stream stream, long length)
            : base(stream)
        {
            this.length = length;
        }

        private long position;

        public override int Read(byte[] buffer, int offset, int count)
        {
            int result = base.Read(buffer, offset, count);

            position += result;

            return result;
        }

        public override long Length
        {
            get
            {
                return length;
            }
        }
    }
}
