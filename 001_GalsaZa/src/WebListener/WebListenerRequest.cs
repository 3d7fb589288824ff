/*
 * Adapts a listener's request and response to the GalsaZa RequestAsync and ResponseAsync
 * abstractions. The request wrapper copies headers into a case-insensitive dictionary, picks the
 * application path from the longest URL prefix that the raw URL starts with, and reads the charset
 * from Content-Type. The response wrapper passes status, content type, length and headers to the
 * underlying response, and reports the client as connected until the disconnect token is
 * cancelled.
 */
using GalsaZa.Server;
using Microsoft.Extensions.Primitives;
using Microsoft.Net.Http.Server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace WebListener
{
    internal class WebListenerRequest : GalsaZa.Server.RequestAsync
    {
        readonly Request request;
        readonly IDictionary<string, string> headers;
        readonly UrlPrefixCollection prefixes;
        private string applicationPath;

        internal WebListenerRequest(Request request, UrlPrefixCollection prefixes)
        {
            this.request = request;
            this.prefixes = prefixes;
            // Headers are copied once here, joining multiple values with commas, so later reads
            // never see changes to the underlying request headers.
            this.headers = request.Headers.ToDictionary((c) => c.Key, (c) => string.Join(",", (string[])c.Value), StringComparer.OrdinalIgnoreCase);
        }

        public override string ApplicationPath
        {
            get
            {
                // Computed on first read and then cached for the lifetime of this wrapper.
                if (applicationPath == null)
                {
                    applicationPath = GetApplicationPath(this.request.RawUrl, this.prefixes);
                }

                return applicationPath;
            }
        }
        private static string GetApplicationPath(string rawUrl, UrlPrefixCollection prefixes)
        {
            string c = string.Empty;
            foreach (UrlPrefix d in prefixes)
            {
                string e = d.FullPrefix;
                int f = e.IndexOf("://");
                // Searches past the "://" scheme separator so the first slash found begins the
                // path.
                f = e.IndexOf('/', f + 3);
                string g = e.Substring(f);
                if (g.Length > 1)
                {
                    string h = g.Substring(0, g.Length - 1);
                    g = h;
                }
                // The longest matching prefix wins, so nested prefixes resolve to the most
                // specific one.
                if (rawUrl.StartsWith(g, StringComparison.OrdinalIgnoreCase) && g.Length > c.Length)
                {
                    c = g;
                }
            }
            return c.Length > 1 ? (c + "/") : c;
        }

        public override Encoding ContentEncoding
        {
            get
            {
                Encoding a = Encoding.UTF8;
                // Example: "text/xml; charset=\"utf-8\"" yields "utf-8" once quotes and spaces are
                // trimmed. Only the first parameter after the media type is examined. An unknown
                // name falls back to UTF-8 through the empty catch.
                string[] b = (this.request.ContentType ?? string.Empty).Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                if (b.Length > 1)
                {
                    string[] c = b[1].Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (c.Length > 1)
                    {
                        try
                        {
                            a = Encoding.GetEncoding(c[1].Trim(new char[] { '"', ' ' }));
                        }
                        catch { }
                    }
                }
                return a;
            }
        }

        /// <summary>
        /// Reports -1 when the request carries no content length.
        /// </summary>
        public override long ContentLength => this.request.ContentLength ?? -1;

        public override string ContentType => this.request.ContentType;

        public override IDictionary<string, string> Headers => this.headers;

        public override string HttpMethod => this.request.Method;

        public override Stream InputStream => this.request.Body;

        public override string RawUrl => this.request.RawUrl;

        public override string UrlPrefix
        {
            get
            {
                string a = this.request.Headers["Host"].First().Split(':').First();
                return this.request.Scheme + "://" +  a +  (this.request.LocalPort == 80 ? string.Empty : ":" + this.request.LocalPort);
            }
        }

        public override string UserAgent => (string)this.request.Headers["User-Agent"];
    }
    internal class WebListenerResponse : ResponseAsync
    {
        private Response response;
        private System.Threading.CancellationToken disconnectToken;

        internal WebListenerResponse(Response response, System.Threading.CancellationToken disconnectToken)
        {
            this.response = response;
            this.disconnectToken = disconnectToken;
        }
        /// <summary>
        /// The setter is ignored, so the body bytes go out exactly as written to the stream.
        /// </summary>
        public override Encoding ContentEncoding { set { } }

        public override string ContentType { set { this.response.ContentType = value; } }

        public override long ContentLength
        {
            set
            {
                // A negative value clears the length rather than sending a negative header.
                if (value < 0)
                {
                    this.response.ContentLength = null;
                }
                else
                {
                    this.response.ContentLength = value;
                }
            }
        }

        public override bool IsClientConnected => !this.disconnectToken.IsCancellationRequested;

        public override Stream OutputStream => this.response.Body;

        public override int StatusCode { get => this.response.StatusCode; set => this.response.StatusCode = value; }

        public override string StatusDescription { set => this.response.ReasonPhrase = value; }

        /// <summary>
        /// Appends, so repeated calls with one name add values instead of replacing them.
        /// </summary>
        public override void AddHeader(string name, string value) => this.response.Headers.Append(name, value);

        public override void Clear()
        { }
    }
}
