/*
 * Extension methods on RequestAsync that turn WebDAV request headers and the request body into
 * typed values. Depth, Range and Content-Range are parsed strictly: a value that is present but
 * malformed raises a DavException with BAD_REQUEST. A missing header yields either a
 * caller-supplied default or null. The body helpers tell an empty body apart from a live stream,
 * and parse XML bodies into an XDocument, returning null for empty or unreadable input. The two
 * compiled regexes are static and shared by every call.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Impl.MethodHandlers;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
    internal static class DavRequestExtensions
    {
        private const string nsDav = "DAV:";
        /// <summary>
        /// Parses values such as "bytes 0-499/1234", which gives start 0, end 499 and length 1234.
        /// The total may also be "*", meaning the length is unknown.
        /// </summary>
        static readonly Regex contentRangeRegex = new Regex("\\s*bytes\\s*(?<start>\\d+)-(?<end>\\d+)/(?<length>(\\d+)|(\\*))", RegexOptions.Compiled);
        /// <summary>
        /// Only the first "start-end" pair is matched, and its end is optional. The suffix form
        /// "bytes=-500" has no start digits, so it does not match.
        /// </summary>
        static Regex rangesRegex = new Regex("bytes=(?<start>\\d+)-(?<end>\\d*)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Gets the Depth header value.
        /// </summary>
        public static Depth GetDepth(this RequestAsync request, Depth defaultDepth)
        {
            // A missing header returns the caller's default. Values are compared ordinally
            // ignoring case, so "INFINITY" is accepted, while any other value such as "2" raises
            // BAD_REQUEST.
            string depth = null;
            request.Headers.TryGetValue("Depth", out depth);
            if (depth == null)
                // Depth is not specified.
                return defaultDepth;
            else if (depth.Equals("infinity", StringComparison.OrdinalIgnoreCase))
                return Depth.Infinity;
            else if (depth.Equals("0", StringComparison.OrdinalIgnoreCase))
                return Depth.Zero;
            else if (depth.Equals("1", StringComparison.OrdinalIgnoreCase))
                return Depth.One;
            else
                // Depth header is present but value is invalid.
                throw new DavException("Invalid 'Depth' header value", DavStatus.BAD_REQUEST);
        }

        public static Depth GetDepth(this RequestAsync request)
        {
            // Infinity is used when the request carries no Depth header.
            return request.GetDepth(Depth.Infinity);
        }

        /// <summary>
        /// Gets the Content-Range header value.
        /// </summary>
        public static ContentRange GetContentRange(this RequestAsync request)
        {
            string contentRange = null;
            request.Headers.TryGetValue("Content-Range", out contentRange);

            // Null means the request sent no Content-Range. A header that fails the regex is
            // rejected rather than ignored.
            if (contentRange != null)
            {
                Match m = contentRangeRegex.Match(contentRange);
                if (!m.Success)
                {
                    throw new DavException("Cannot parse Content-Range header value.", DavStatus.BAD_REQUEST);
                }
                ContentRange range = new ContentRange();
                range.Start = long.Parse(m.Groups["start"].Value);
                range.End = long.Parse(m.Groups["end"].Value);
                range.Length = (m.Groups["length"].Value == "*") ? -1 : long.Parse(m.Groups["length"].Value);
                return range;
            }
            else
                return null;
        }

        public static Range GetRange(this RequestAsync request)
        {
            // Returns null when the Range header is absent or null. A present value must match
            // rangesRegex or BAD_REQUEST is thrown.
            if (request.Headers.ContainsKey("Range") && request.Headers["Range"] != null)
            {
                Range range = new Range();

                string h = request.Headers["Range"];
                Match m = rangesRegex.Match(h);
                if (m.Success)
                {
                    range.Start = long.Parse(m.Groups["start"].Value);
                    // An empty end means an open range. "bytes=500-" gives Start 500 and End null.
                    // "bytes=0-99,200-299" yields only 0-99, because Match returns the first
                    // occurrence.
                    range.End = (m.Groups["end"].Value.Length > 0) ? long.Parse(m.Groups["end"].Value) : (long?)null;
                }
                else
                {
                    throw new DavException("Cannot parse 'Range' header value", DavStatus.BAD_REQUEST);
                }
                return range;
            }
            else
                return null;
        }

        /// <summary>
        /// Gets the Destination header URL-decoded value.
        /// </summary>
        public static string GetDestination(this RequestAsync request)
        {
            string destination = null;
            request.Headers.TryGetValue("Destination", out destination);
            // A value that already starts with "/" is returned unchanged. Anything else is parsed
            // with Url, and its PathAndQuery is returned.
            if (destination.StartsWith("/"))
            {
                // Some clients send an absolute path here.

                return destination;
            }
            else
            {
                return (new Url(destination)).PathAndQuery;
            }
        }

        /// <summary>
        /// Checks if a request body is not empty.
        /// </summary>
        /// <remarks> <see langword="false"/> will be returned only if 
        /// <see cref="GalsaZa.Server.RequestAsync.InputStream"/> is a memory stream whose length equal to 0
        /// or InputStream is <see cref="Stream.Null"/> object.
        /// </remarks>
        public static bool NotNullRequestBody(this RequestAsync request)
        {
            // A seekable stream is judged by its length, so an empty memory stream counts as no
            // body. A non-seekable stream counts as a body unless it is the Stream.Null instance
            // itself.
            if (request.InputStream.CanSeek)
            {
                // This is needed to distinguish empty memory streams from zero TCP traffic.
                return request.InputStream.Length > 0;
            }
            else
            {
                return request.InputStream != Stream.Null;
            }
        }

        public static async Task<XDocument> GetXmlContentAsync(this RequestAsync request, ILogger logger)
        {
            XDocument requestDocument = new XDocument();
            // Disposing the StreamReader also closes request.InputStream, so the body can be
            // consumed only once through this method.
            using (var streamReader = new StreamReader(request.InputStream, request.ContentEncoding))
            {
                try
                {
                    // The whole body is read into memory as a string before any XML parsing.
                    var streamContent = await streamReader.ReadToEndAsync();
                    if (!string.IsNullOrEmpty(streamContent))
                    {
                        // With DtdProcessing.Prohibit, a body containing a DOCTYPE throws an
                        // XmlException, which the catch below turns into null. No resolver is set,
                        // and whitespace-only nodes are dropped.
                        var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, IgnoreWhitespace = true };
                        using (var xmlReader = XmlReader.Create(new StringReader(streamContent), settings))
                            requestDocument = XDocument.Load(xmlReader);
                    }
                    else
                        return null; // 'requestDocument' contains empty XDocument as a result xml.Root element is always null
                }
                catch (Exception ex)
                {
                    // Decoding and XML errors are only logged. Callers receive null, the same
                    // result as for an empty body.
                    logger.LogError("Failed to load xml.", ex);
                    return null;
                }
            }

            return requestDocument;
        }

        public static bool GetOverwrite(this RequestAsync request)
        {
            // Returns true when Overwrite is absent or null. Otherwise only the exact,
            // case-sensitive value "T" gives true, so "F" or "t" gives false.
            return !(request.Headers.ContainsKey("Overwrite") && request.Headers["Overwrite"] != null) || request.Headers["Overwrite"] == "T";
        }

        public static string GetRequestPath(this RequestAsync request)
        {
            // Returns the raw URL as received, without decoding.
            return request.RawUrl;
        }

        public static string GetBoundary(this RequestAsync request)
        {
            string contentType = request.ContentType;
            // For "multipart/byteranges; boundary=XYZ" this returns "XYZ", which is everything
            // after "boundary=" up to the end. A match at index 0 is treated as not found because
            // of the "> 0" test.
            int boundaryIndex = contentType.IndexOf("boundary=");
            return boundaryIndex > 0 ? contentType.Substring(boundaryIndex + "boundary=".Length) : null;
        }
    }
}
