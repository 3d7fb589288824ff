/*
 * Presents an ASP.NET Core HttpRequest through the RequestAsync interface. The constructor copies
 * the headers once into a case-insensitive dictionary. Every other property reads the live request
 * on each call. ContentEncoding, RawUrl and UrlPrefix are derived by parsing Content-Type, the
 * encoded URL and the scheme, host and port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaZa.Server;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;

namespace Adapters
{
    /// <summary>
    /// HTTP(S) request representation for ASP.NET Core.
    /// </summary>
    internal class RequestAdapter : RequestAsync
    {
        /// <summary>
        /// HTTP request object.
        /// </summary>
        private readonly HttpRequest request;
        /// <summary>
        /// HTTP Request headers.
        /// </summary>
        private readonly IDictionary<string, string> requestHeaders;


        /// <summary>
        /// Initialize HTTP(s) request.
        /// </summary>
        /// <param name="request">Pointer to ASP.NET Core request object.</param>
        public RequestAdapter(HttpRequest request) : base()
        {
            this.request = request;
            // Header names are matched case-insensitively, and multiple values are joined with
            // commas, so two Accept values "a" and "b" become "a,b". This is a snapshot, so later
            // changes to request.Headers are not seen through Headers.
            this.requestHeaders = request.Headers.ToDictionary(kv => kv.Key, kv => string.Join(",", kv.Value.ToArray()), StringComparer.OrdinalIgnoreCase);
        }

        /// <inheritdoc/>
        public override string ApplicationPath
        {
            get { return request.PathBase; }
        }
        /// <inheritdoc/>
        public override System.Text.Encoding ContentEncoding
        {
            get
            {
                System.Text.Encoding enc = System.Text.Encoding.UTF8;
                if (!String.IsNullOrEmpty(request.ContentType))
                {
                    // Only the second ';' segment is examined. For "text/xml; charset=\"utf-8\""
                    // it is " charset=\"utf-8\"".
                    string[] parameters = request.ContentType.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    if (parameters.Length > 1)
                    {
                        // Splitting on '=' gives "charset" and "\"utf-8\"". Quotes and spaces are
                        // trimmed before lookup.
                        string[] charset = parameters[1].Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                        if (charset.Length > 1)
                        {
                            try
                            {
                                // An unrecognised charset name throws, and the empty catch makes
                                // the getter fall back to UTF-8.
                                return System.Text.Encoding.GetEncoding(charset[1].Trim(new char[] { '"', ' ' }));
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                // Encoding is not specified, assume UTF-8
                return enc;
            }
        }
        /// <inheritdoc/>
        public override long ContentLength
        {
            get
            {
                // -1 stands for an unknown length when the request carries no Content-Length.
                if (!request.ContentLength.HasValue)
                    return -1;

                return request.ContentLength.Value;
            }
        }
        /// <inheritdoc/>
        public override string ContentType
        {
            get { return request.ContentType; }
        }
        /// <inheritdoc/>
        public override IDictionary<string, string> Headers
        {
            get { return this.requestHeaders; }
        }
        /// <inheritdoc/>
        public override string HttpMethod
        {
            get { return request.Method; }
        }
        /// <inheritdoc/>
        public override System.IO.Stream InputStream
        {
            get { return request.Body; }
        }
        /// <inheritdoc/>
        public override string RawUrl
        {
            get
            {
                // GetEncodedUrl returns the absolute URL including scheme and host.
                string url = request.GetEncodedUrl();

                //After the host there should be name or / (or nothing)
                int pos = url.IndexOf('/', 8);
                if (pos < 0)
                    return "/";

                return url.Substring(pos);
            }
        }
        /// <inheritdoc/>
        public override string UrlPrefix
        {
            get
            {
                string scheme = request.Scheme;
                string delim = "://";
                string hostname = request.Host.Host;
                // The port is appended only when it is present and not 80. Port 8080 yields
                // ":8080", and no port yields an empty string.
                string port = request.Host.Port != 80 && request.Host.Port.HasValue ? ":" + request.Host.Port : string.Empty;

                //The Uri("host:port") is interpretted as Uri("schema:scheme-specific-part")
                return scheme + delim + hostname + port;
            }
        }
        /// <inheritdoc/>
        public override string UserAgent
        {
            // Reads the live request headers rather than the snapshot built in the constructor.
            get { return request.Headers["User-Agent"]; }
        }
    }
}
