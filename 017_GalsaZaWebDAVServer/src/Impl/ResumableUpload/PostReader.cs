/*
 * Parses a multipart body part by part from a forward-only stream. MoveNextAsync skips to the next
 * boundary, reads the part headers into Name, FileName and ContentType, and creates a
 * ContentStream for the part body. ReadTillBoundary and ReadTillBoundaryAsync return body bytes up
 * to the next boundary but not including it. Every read goes through one look-ahead cache,
 * readCachedData, so bytes fetched past a separator are kept for the next call, and bytesRead
 * counts each byte taken out of that cache.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Impl.ResumableUpload
{
    internal class PostReader
    {
        /// <summary>
        /// Largest block moved in one inner read step.
        /// </summary>
        private const int CHUNK_SIZE = 8096;
        
        /// <summary>
        /// The delimiter as it appears between parts: CRLF, two dashes, then the boundary. Because
        /// the CRLF belongs to the delimiter, body bytes never include the line break that precedes
        /// it.
        /// </summary>
        private readonly byte[] boundaryBytes;
        private readonly Encoding encoding;
        private readonly Stream inputStream;
        private readonly byte[] lineFeed;

        private Stream contentStream;

        private readonly string boundary;
        private string fileName;
        private string contentType;
        /// <summary>
        /// Sized to one chunk plus one delimiter, so a full chunk and the separator after it fit
        /// together. This lets a separator split across two stream reads still be found.
        /// </summary>
        private readonly byte[] readCachedData;
        /// <summary>
        /// Number of valid bytes at the start of readCachedData.
        /// </summary>
        private int readCachedDataLength;
        private string name;
        private readonly long length;
        private bool inputStreamEnded = false;

        private long bytesRead = 0;

        public PostReader(Stream inputStream, string boundary, Encoding encoding, long length)
        {
            this.encoding = encoding;
            this.inputStream = inputStream;
            this.boundary = boundary;
            boundaryBytes = this.encoding.GetBytes("\r\n--" + boundary);
            lineFeed = this.encoding.GetBytes("\r\n");
            readCachedData = new byte[CHUNK_SIZE + boundaryBytes.Length];
            this.length = length;
        }

        public string ContentType => contentType;

        public string FileName => fileName;

        public bool IsFile => fileName != null;

        public Stream ContentStream => contentStream;

        public string Name => name;

        public long ContentLength => length;

        public long BytesRead { get { return bytesRead; } }

        /// <summary>
        /// Moves to the next boundary and reads it's HTTP headers.
        /// </summary>
        public async Task<bool> MoveNextAsync()
        {
            // fileName is reset so that IsFile is false for a part without a filename. name and
            // contentType are not reset here and keep the previous part's values if a part omits
            // them.
            fileName = null;

            byte[] localBuffer = new byte[20000];

            // Draining the previous part's stream moves past its body. The following call then
            // consumes the delimiter that ends that body.
            if (ContentStream != null)
            {
                //read until the end of the file;
                while ((await ContentStream.ReadAsync(localBuffer, 0, localBuffer.Length)) > 0) ;

                await ReadTillSeparatorAsync(localBuffer, 0, localBuffer.Length, boundaryBytes, true);
            }
            else
            {
                // Before the first part nothing precedes the boundary, so the bare boundary text,
                // without a leading CRLF, is the separator that gets consumed.
                await ReadTillSeparatorAsync(localBuffer, 0, localBuffer.Length, encoding.GetBytes(boundary), true);
            }

            // Reads the rest of the boundary line. "--" marks the closing delimiter and ends
            // enumeration; otherwise the remainder is normally empty and its CRLF is consumed.
            string suffix = await ReadLineAsync(localBuffer, true);
            if (suffix == "--")
                return false;

            bool found = false;
            // Each header is read without its CRLF, and the second ReadLineAsync with including
            // set to true then consumes that CRLF. The loop stops at the blank line after the
            // headers, or at null once the input has ended.
            string header = await ReadLineAsync(localBuffer, false);
            while (!string.IsNullOrEmpty(header))
            {
                if (header.ToLower().StartsWith("content-disposition:"))
                {
                    found = true;
                    // Attributes are split on semicolons, matched case-insensitively, and stripped
                    // of quotes. For example, form-data; name="f"; filename="a.txt" gives name f
                    // and fileName a.txt.
                    string[] attributes = header.Split(';');
                    foreach (string att in attributes)
                    {
                        string attTrim = att.Trim();
                        if (attTrim.ToLower().StartsWith("filename="))
                        {
                            fileName = attTrim.Substring("filename=".Length).Trim().Replace("\"", "");
                        }
                        if (attTrim.ToLower().StartsWith("name="))
                        {
                            name = attTrim.Substring("name=".Length).Trim().Replace("\"", "");
                        }
                    }
                }

                if (header.ToLower().StartsWith("content-type:"))
                {
                    contentType = header.Substring("content-type:".Length).Trim();
                }

                await ReadLineAsync(localBuffer, true);
                header = await ReadLineAsync(localBuffer, false);
            }

            // The blank line's CRLF is still in the cache. If the cache starts with the delimiter,
            // the body is empty and that CRLF is the start of the delimiter, so it is left in
            // place. Otherwise it is consumed so the body begins at its first byte.
            if (IndexOf(readCachedData, boundaryBytes, 0, boundaryBytes.Length) != 0)
            {
                await ReadLineAsync(localBuffer, true);
            }

            // Computes the remaining bytes minus the closing delimiter, which is boundaryBytes
            // followed by "--" and a final CRLF. For example, length 1000, 200 bytes read and a
            // 3-character boundary in a single-byte encoding give 1000 - 200 - (7 + 2) - 2 = 789.
            // A negative result is passed on as -1.
            long contentLength = ContentLength - BytesRead -
                (boundaryBytes.Length + "--".Length) -
                lineFeed.Length;

            contentStream = new ContentStream(this, contentLength < 0 ? -1 : contentLength);
            return found;
        }

        /// <summary>
        /// Goes through the multipart stream looking for separator.
        /// </summary>
        /// <param name="including">If true, the separator will be read too.</param>
        private async Task<int> ReadTillSeparatorAsync(byte[] buffer, int start, int count, byte[] separator, bool including)
        {
            int totalRead = 0;
            // Splits a large request into CHUNK_SIZE steps so each step fits the cache. A step
            // that returns fewer bytes than asked means the separator was met or the input ended,
            // so the loop stops.
            for (int i = 0; i < count; i += CHUNK_SIZE)
            {
                int toRead = System.Math.Min(CHUNK_SIZE, count - i);
                int read = await ReadTillSeparatorInChunksAsync(buffer, start + i, toRead, separator, including);
                totalRead += read;

                if (read < toRead)
                {
                    //if not all was read, that means that boundary was met
                    break;
                }
            }

            return totalRead;
        }

        /// <summary>
        /// Synchronous twin of ReadTillSeparatorAsync, with the same chunking and stop rule.
        /// </summary>
        private int ReadTillSeparator(byte[] buffer, int start, int count, byte[] separator, bool including)
        {
            int totalRead = 0;
            for (int i = 0; i < count; i += CHUNK_SIZE)
            {
                int toRead = System.Math.Min(CHUNK_SIZE, count - i);
                int read = ReadTillSeparatorInChunks(buffer, start + i, toRead, separator, including);
                totalRead += read;

                if (read < toRead)
                {
                    //if not all was read, that means that boundary was met
                    break;
                }
            }

            return totalRead;
        }

        /// <summary>
        /// Reads till the separator or till all needed bytes were read.
        /// </summary>
        private async Task<int> ReadTillSeparatorInChunksAsync(byte[] buffer, int start, int count, byte[] separator, bool including)
        {
            System.Diagnostics.Debug.Assert(count + separator.Length <= readCachedData.Length);

            // Fetches only enough to hold count bytes plus a whole separator, and nothing if the
            // cache already holds that much. For example, count 8096, a 7-byte separator and 100
            // cached bytes give a request of 8003 bytes.
            int toRead = System.Math.Max(0, count + separator.Length - readCachedDataLength);

            int read;
            // A stream read may return fewer bytes than asked, so the loop continues until the
            // target is met or a read returns 0, which marks the input as ended.
            do
            {
                read = await inputStream.ReadAsync(readCachedData, readCachedDataLength, toRead);
                if (read == 0)
                {
                    inputStreamEnded = true;
                }

                readCachedDataLength += read;
                toRead -= read;
            } while (read > 0 && toRead > 0);
            int index = IndexOf(readCachedData, separator, 0, readCachedDataLength);

            // Returns the bytes before the separator, capped at count, or up to count cached bytes
            // when no separator is found. For example, a separator at index 10 with count 8096
            // returns 10 bytes.
            int toReturn = (index >= 0) ? System.Math.Min(count, index) : System.Math.Min(count, readCachedDataLength);
            System.Array.Copy(readCachedData, 0, buffer, start, toReturn);

            // With including set, the separator also leaves the cache. Without it, the separator
            // stays at the start of the cache, where the next call finds it at index 0.
            int add = including && index >= 0 ? separator.Length : 0;

            // Shifts the unreturned bytes to the front, so the cache always begins at the next
            // unread byte.
            System.Array.Copy(readCachedData, toReturn + add, readCachedData, 0, readCachedDataLength - toReturn - add);

            readCachedDataLength -= toReturn + add;

            // Consumed separator bytes are counted too, so BytesRead tracks the position in the
            // input that MoveNextAsync uses for its length estimate.
            bytesRead += toReturn + add;

            return toReturn;
        }

        /// <summary>
        /// Synchronous twin of ReadTillSeparatorInChunksAsync; both update the cache,
        /// readCachedDataLength and bytesRead in the same way.
        /// </summary>
        private int ReadTillSeparatorInChunks(byte[] buffer, int start, int count, byte[] separator, bool including)
        {
            System.Diagnostics.Debug.Assert(count + separator.Length <= readCachedData.Length);

            int toRead = System.Math.Max(0, count + separator.Length - readCachedDataLength);

            int read;
            do
            {
                read = inputStream.Read(readCachedData, readCachedDataLength, toRead);
                if (read == 0)
                {
                    inputStreamEnded = true;
                }

                readCachedDataLength += read;
                toRead -= read;
            } while (read > 0 && toRead > 0);
            int index = IndexOf(readCachedData, separator, 0, readCachedDataLength);

            int toReturn = (index >= 0) ? System.Math.Min(count, index) : System.Math.Min(count, readCachedDataLength);
            System.Array.Copy(readCachedData, 0, buffer, start, toReturn);

            int add = including && index >= 0 ? separator.Length : 0;

            System.Array.Copy(readCachedData, toReturn + add, readCachedData, 0, readCachedDataLength - toReturn - add);

            readCachedDataLength -= toReturn + add;

            bytesRead += toReturn + add;

            return toReturn;
        }

        /// <summary>
        /// The separator is not consumed here, so the delimiter stays cached for MoveNextAsync to
        /// find once the body has been drained.
        /// </summary>
        internal async Task<int> ReadTillBoundaryAsync(byte[] buffer, int offset, int count)
        {
            return await ReadTillSeparatorAsync(buffer, offset, count, boundaryBytes, false);
        }

        internal int ReadTillBoundary(byte[] buffer, int offset, int count)
        {
            return ReadTillSeparator(buffer, offset, count, boundaryBytes, false);
        }

        /// <summary>
        /// Reads a line using all type of separators.
        /// </summary>
        private async Task<string> ReadLineAsync(byte[] buffer, bool including)
        {
            // The line is collected in a MemoryStream because it can be longer than buffer; a
            // completely filled buffer means the line may continue, so reading goes on.
            using (MemoryStream stream = new MemoryStream())
            {
                while (true)
                {
                    int read = await ReadTillSeparatorAsync(buffer, 0, buffer.Length, lineFeed, including);
                    await stream.WriteAsync(buffer, 0, read);
                    if (read != buffer.Length)
                    {
                        break;
                    }
                }

                // Null signals end of input only when the cache is also empty; an empty line read
                // while bytes remain comes back as an empty string.
                if (inputStreamEnded && readCachedDataLength == 0)
                {
                    return null;
                }

                return encoding.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Returns the first offset of checkFor within the range from start to start+count, or -1
        /// if it is absent. It jumps between occurrences of the first byte with Array.IndexOf and
        /// compares the remaining bytes one by one. A candidate that would run past the end of the
        /// range stops the search, since any later candidate would too.
        /// </summary>
        private int IndexOf(byte[] buffer, byte[] checkFor, int start, int count)
        {
            int index = System.Array.IndexOf(buffer, checkFor[0], start, count);
            while (index >= 0)
            {
                if (index + checkFor.Length > start + count)
                {
                    break;
                }

                int i;
                for (i = 0; i < checkFor.Length; i++)
                {
                    if (buffer[index + i] != checkFor[i])
                    {
                        break;
                    }
                }

                if (i == checkFor.Length)
                {
                    return index;
                }

                // The remaining count is derived from index alone, which matches the range because
                // every caller passes start 0.
                index = System.Array.IndexOf(buffer, checkFor[0], index + 1, count - index - 1);
            }

            return -1;
        }
    }
}
