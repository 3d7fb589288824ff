using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using GalsaZa;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http.Features;

namespace GalsaZa.WebDAV.Server.Core
{
    /// <summary>
    /// ASP.NET DavContext (without using <c>System.Web</c>)
    /// </summary>
    [Obsolete("This Context is obsolete. Use Context from GalsaZa.Server.Core package.")]
    public abstract class DavContextCoreBaseAsync : ContextAsync<IHierarchyItem>
    {
        /// <summary>Creates <see cref="DavContextCoreBaseAsync"/> object.</summary>
        /// <param name="context">HttpContext with the request and response properties.</param>
        public DavContextCoreBaseAsync(HttpContext context) : base(new Adapters.RequestAdapter(context.Request), new Adapters.ResponseAdapter(context.Response))
        {

        }
    }

}
#if false // repeats 007's Adapters.RequestAdapter/ResponseAdapter, which are built there (README)
namespace Adapters
{
    class AdapterRoot
    {
    }
    /// <summary>
    /// Exposes an ASP.NET Core HttpRequest through the engine's request type. Every member reads
    /// from the wrapped request except Headers, which is a snapshot taken at construction.
    /// </summary>
    class RequestAdapter : GalsaZa.Server.RequestAsync
    {
        private readonly HttpRequest request;
        private readonly IDictionary<string, string> headersDictionary;
        public RequestAdapter(HttpRequest request)
        {
            this.request = request;
            // For performance reasons, it's better to convert headers to the dictionary
            // with case-insensitive comparison so no conversion will be required on each iteration.
            this.headersDictionary = request.Headers.ToDictionary(key => key.Key, value => string.Join(",", value.Value), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Provides access to the application virtual path on server.</summary>
        /// <returns>Application virtual path.</returns>
        public override string ApplicationPath
        {
            get
            {
                // This is the base path the app is mounted under. It is empty when the app is
                // mounted at the root.
                return (string)request.PathBase;
            }
        }

        /// <summary>Provides access to the content encoding of the request.</summary>
        /// <returns>Value indicating the content encoding of the request.</returns>
        public override Encoding ContentEncoding
        {
            get
            {
                // UTF-8 is returned whenever there is no content type, no parameter, or no value
                // after "=".
                Encoding encoding = Encoding.UTF8;
                if (!String.IsNullOrEmpty(request.ContentType))
                {
                    // Only the first parameter after the media type is inspected, so a charset is
                    // recognised only when it comes directly after the type. For "text/xml;
                    // charset=\"utf-8\"" the second segment is " charset=\"utf-8\"".
                    string[] paramCharset = request.ContentType.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    if (paramCharset.Length > 1)
                    {
                        string[] kv = paramCharset[1].Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                        if (kv.Length > 1)
                        {
                            try
                            {
                                // Surrounding quotes and spaces are trimmed before the lookup. An
                                // unknown charset name throws, and the exception is swallowed so
                                // the UTF-8 default stands.
                                encoding = Encoding.GetEncoding(kv[1].Trim(new char[] { '"', ' ' }));
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }
                }
                return encoding;
            }
        }

        /// <summary>Retrieves the length, in bytes, of requested document as sent by the client.</summary>
        /// <returns>Size of hte requested document, in bytes.</returns>
        public override long ContentLength
        {
            get
            {
                if (!request.ContentLength.HasValue)
                {
                    // -1 signals that the client sent no Content-Length. This matches the response
                    // setter, which treats a negative length as "no header".
                    return -1;
                }
                return request.ContentLength.Value;
            }
        }

        /// <summary>Retrieves the MIME content type of the current request.</summary>
        /// <returns>MIME content type of the current request.</returns>
        public override string ContentType
        {
            get
            {
                return request.ContentType;
            }
        }

        /// <summary>Provides access to the headers sent by the client.</summary>
        /// <returns>Collection of HTTP headers.</returns>
        public override IDictionary<string, string> Headers
        {
            get
            {
                return this.headersDictionary;
            }
            
        }

        /// <summary>Gets the HTTP data transfer method (such as GET, POST, or HEAD) used by the client.</summary>
        /// <returns>HTTP data transfer method used by the client.</returns>
        public override string HttpMethod
        {
            get
            {
                return request.Method;
            }
        }

        /// <summary>Gets a stream containing the body data sent by the client.</summary>
        /// <returns>System.IO.Stream that represents the body data.</returns>
        public override Stream InputStream
        {
            get
            {
                return request.Body;
            }
        }

        /// <summary>Gets unaltered URI portion from user request as sent from the client.</summary>
        /// <returns>Raw URL from user request as sent from client.</returns>
        public override string RawUrl
        {
            get
            {
                var url = request.GetEncodedUrl();
                var firstSlash = url.IndexOf('/', 8);
                // A URL with nothing after the authority maps to the root path.
                if (firstSlash < 0)
                    return @"/";
                return url.Substring(firstSlash);
            }
        }

        /// <summary>Gets the URL prefix for the current request.</summary>
        /// <returns>URL prefix for the current request.</returns>
        public override string UrlPrefix
        {
            get
            {
                string host = request.Headers["Host"].First().Split(':').First();
                return 
                    request.Scheme + 
                    Uri.SchemeDelimiter + 
                    request.Host.Host + 
                    (request.Host.Port == 80 || !request.Host.Port.HasValue ? String.Empty : @":" + request.Host.Port);
            }
        }

        /// <summary>Provides access to the user agent information sent by the client.</summary>
        /// <returns>User agent information.</returns>
        public override string UserAgent
        {
            get
            {
                return (string)request.Headers["User-Agent"];
            }
        }
    }

    /// <summary>
    /// Exposes an ASP.NET Core HttpResponse through the engine's response type. Only the members
    /// that need host support forward to the response.
    /// </summary>
    class ResponseAdapter : GalsaZa.Server.ResponseAsync
    {
        HttpResponse response;
        internal ResponseAdapter(HttpResponse response)
        {
            this.response = response;
        }
        /// <summary>Gets or sets the content encoding.</summary>
        /// <returns>Content encoding associated with the document.</returns>
        public override Encoding ContentEncoding
        {
            set
            {
            }
        }

        /// <summary>Gets or sets the Multipurpose Internet Mail Extensions (MIME) type of the returned document.</summary>
        /// <returns>MIME type of the returned document.</returns>
        public override string ContentType
        {
            set
            {
                this.response.ContentType = value;
            }
        }

        /// <summary>Gets or sets the value of the HTTP Content-Length header.</summary>
        /// <returns>Number of bytes sent in body of request.</returns>
        public override long ContentLength
        {
            set
            {
                // A negative length clears Content-Length, leaving the host to send the body
                // without a declared size.
                if (value < 0)
                    this.response.ContentLength = null;
                else
                    this.response.ContentLength = value;
            }
        }

        /// <summary>Gets a value indicating whether the client sockets are still connected.</summary>
        public override bool IsClientConnected
        {
            get
            {
                return !this.response.HttpContext.RequestAborted.IsCancellationRequested;
            }
        }

        /// <summary>Gets a System.IO.Stream that contains the response output.</summary>
        /// <returns>Response body.</returns>
        public override Stream OutputStream
        {
            get
            {
                return this.response.Body;
            }
        }

        /// <summary>Gets or sets the HTTP response status code.</summary>
        /// <returns>HTTP response status code.</returns>
        public override int StatusCode
        {
            get
            {
                return this.response.StatusCode;
            }
            set
            {
                this.response.StatusCode = value;
            }
        }

        /// <summary>Gets or sets the HTTP response status string.</summary>
        public override string StatusDescription
        {
            set
            {
            }
        }

        /// <summary>Adds an HTTP header to the output stream.</summary>
        /// <param name="name">Name of the header to add to the output stream.</param>
        /// <param name="value">Value of the header to add to the output stream.</param>
        public override void AddHeader(string name, string value)
        {
            // A header not yet present is added as is.
            if (!this.response.Headers.ContainsKey(name))
            {
                this.response.Headers.Append(name, value);
                return;
            }

            // Re-adding an identical value is a no-op. A different value is merged into one
            // comma-separated value, for example "DAV: 1" plus "2" gives "1, 2".
            if (this.response.Headers[name] != value)
            {
                this.response.Headers[name] = (string)this.response.Headers[name] + ", " + value;
            }
        }
        

        /// <summary>Clears all content output from the buffer stream.</summary>
        public override void Clear()
        {
            // Clears headers, status and buffered body on the wrapped response.
            this.response.Clear();
        }
    }
}
#endif
