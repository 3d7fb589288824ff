// Stand-in for Microsoft.Net.Http.Server's RequestContext, Request, Response and HeaderCollection
// over a System.Net.HttpListenerContext: the members 001_GalsaZa reads and writes, nothing more.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using Microsoft.Extensions.Primitives;

namespace Microsoft.Net.Http.Server
{
    /// <summary>
    /// Wraps one HttpListenerContext, giving Request and Response views that read and write the
    /// listener's own objects, so headers and bodies pass straight through; Dispose closes the
    /// listener response.
    /// </summary>
    public sealed class RequestContext : IDisposable
    {
        private readonly HttpListenerContext context;

        internal RequestContext(HttpListenerContext context)
        {
            this.context = context;
            Request = new Request(context.Request);
            Response = new Response(context.Response);
        }

        public Request Request { get; }

        public Response Response { get; }

        /// <summary>HttpListener reports no client disconnect, so this token is never signalled.</summary>
        public System.Threading.CancellationToken DisconnectToken => System.Threading.CancellationToken.None;

        /// <summary>Ends the response and sends it to the client.</summary>
        public void Dispose()
        {
            context.Response.Close();
        }
    }

    public sealed class Request
    {
        private readonly HttpListenerRequest request;

        internal Request(HttpListenerRequest request)
        {
            this.request = request;
            Headers = new HeaderCollection(request.Headers);
        }

        public HeaderCollection Headers { get; }

        public string RawUrl => request.RawUrl;

        public string ContentType => request.ContentType;

        public long? ContentLength => request.ContentLength64 >= 0 ? request.ContentLength64 : (long?)null;

        public string Method => request.HttpMethod;

        public Stream Body => request.InputStream;

        public string Scheme => request.Url.Scheme;

        public int LocalPort => request.LocalEndPoint.Port;
    }

    public sealed class Response
    {
        private readonly HttpListenerResponse response;

        private long? contentLength;

        internal Response(HttpListenerResponse response)
        {
            this.response = response;
            Headers = new HeaderCollection(response.Headers);
        }

        public HeaderCollection Headers { get; }

        public string ContentType
        {
            get => response.ContentType;
            set => response.ContentType = value;
        }

        public long? ContentLength
        {
            // The getter returns only what was set here, not the Content-Length header, and
            // setting null leaves HttpListener's length as it was; the library's Response reads
            // and clears that header.
            get => contentLength;
            set
            {
                contentLength = value;
                if (value.HasValue)
                {
                    response.ContentLength64 = value.Value;
                }
            }
        }

        public int StatusCode
        {
            get => response.StatusCode;
            set => response.StatusCode = value;
        }

        public string ReasonPhrase
        {
            get => response.StatusDescription;
            set => response.StatusDescription = value;
        }

        public Stream Body => response.OutputStream;
    }

    /// <summary>HTTP headers of a request or response, read and written in HttpListener's collection.</summary>
    public sealed class HeaderCollection : IEnumerable<KeyValuePair<string, StringValues>>
    {
        private readonly NameValueCollection headers;

        internal HeaderCollection(NameValueCollection headers)
        {
            this.headers = headers;
        }

        public StringValues this[string key] => new StringValues(headers.GetValues(key));

        public void Append(string key, string value)
        {
            headers.Add(key, value);
        }

        public IEnumerator<KeyValuePair<string, StringValues>> GetEnumerator()
        {
            foreach (string key in headers.AllKeys)
            {
                yield return new KeyValuePair<string, StringValues>(key, new StringValues(headers.GetValues(key)));
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
