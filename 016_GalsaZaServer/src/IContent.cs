using System;
using System.IO;
using System.Threading.Tasks;

namespace GalsaZa.Server
{
    /// <summary>
    /// Represents an item which content can be written, see <see cref="IContent.WriteAsync(Stream, string, long, long)"/> and read, see <see cref="IContent.ReadAsync(Stream, long, long)"/>
    /// </summary>
    public interface IContent
    {
        /// <summary>
        /// Gets content type.
        /// </summary>
        String ContentType
        {
            get;
        }

        /// <summary>
        /// Gets content length.
        /// </summary>
        long ContentLength
        {
            get;
        }

        /// <summary>
        /// Copies and item content to peovided <see cref="System.IO.Stream"/>.
        /// </summary>
        /// <param name="output"><see cref="System.IO.Stream"/> to write output to.. Will be closed after read completed. Will use all avaliable bytes if provided <see cref="System.IO.Stream"/> starting from <see cref="System.IO.Stream.Position"/> .</param>
        /// <param name="startIndex">Points to the beginning of the requested byte range.</param>
        /// <param name="count">Number of bytes requested.  May be 0 or greater then file length. Not all the bytes may be actually returned. See <paramref name="count"/> for more details.</param>
        Task ReadAsync(Stream output, long startIndex, long count);

        /// <summary>
        /// Copies and item content to peovided <see cref="System.IO.Stream"/>.
        /// </summary>
        /// <param name="content"><see cref="System.IO.Stream"/> to read input from bytes to the item content. Will use all available bytes if provided <see cref="System.IO.Stream"/>, starting from <see cref="System.IO.Stream.Position"/>.</param>
        /// <param name="contentType">Content-type of the copied stream content. Can be null.</param>
        /// <param name="startIndex">Index to counting from.</param>
        /// <param name="totalFileSize">The total size of the file to be uploaded or -1 if total size is not provided.</param>
        /// <returns>True if operation was successful and input <paramref name="content"/> was disposed, otherwise false.</returns> 
        Task<bool> WriteAsync(Stream content, string contentType, long startIndex, long totalFileSize);

        /// <summary>
        /// Gets Etag of the file.
        /// </summary>
        string Etag
        {
            // Changes whenever the content changes, so it can be compared against conditional
            // request headers.
            get;
        }
    }
}
