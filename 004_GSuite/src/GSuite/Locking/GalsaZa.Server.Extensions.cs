using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace GSuite.Locking
{
    /// <summary>
    /// Wraps an engine request; every member is passed straight to the inner request except
    /// InputStream, which is wrapped so the body can be logged.
    /// </summary>
    internal class LoggingRequest : GalsaZa.Server.RequestAsync
    {
        private GalsaZa.Server.RequestAsync request;
        private BodyLoggingStream bodyStream;
        private bool logRequestBody;

        /// <summary>
        /// Initializes a request.
        /// </summary>
        /// <param name="request">Request to wrap.</param>
        /// <param name="logRequestBody">True to enable request body logging. For debugging only. Can result in low performance and huge log files.</param>
        public LoggingRequest(GalsaZa.Server.RequestAsync request, bool logRequestBody)
        {
            this.request = request;
            this.logRequestBody = logRequestBody;
        }

        /// <summary>
        /// Gets the URL part after hostname and port and up to the query string.
        /// </summary>
        public override string RawUrl
        {
            get
            {
                return request.RawUrl;
            }
        }

        /// <summary>
        /// Gets the URL part up to end of hostname and port, including anything on the left.
        /// </summary>
        public override string UrlPrefix
        {
            get
            {
                return request.UrlPrefix;
            }
        }

        /// <summary>
        /// Gets the URL part up to end of hostname and port, including anything on the left, and up the full path on the right (basically UrlPrefix + RawUrl). Use Extender.MergeUrls if using this to generate URLs.
        /// </summary>
        public override string ApplicationPath
        {
            get
            {
                return request.ApplicationPath;
            }
        }

        /// <summary>
        /// Gets a value of HTTP method.
        /// </summary>
        public override string HttpMethod
        {
            get
            {
                return request.HttpMethod;
            }
        }

        /// <summary>
        /// Gets value of HTTP headers.
        /// </summary>
        public override IDictionary<string, string> Headers
        {
            get
            {
                return request.Headers;
            }
        }

        /// <summary>
        /// Gets a value of the HTTP Content-Type header.
        /// </summary>
        public override string ContentType
        {
            get
            {
                return request.ContentType;
            }
        }

        /// <summary>
        /// Gets a value of the HTTP Content-Encoding header.
        /// </summary>
        public override Encoding ContentEncoding
        {
            get
            {
                return request.ContentEncoding;
            }
        }

        /// <summary>
        /// Gets a value of the HTTP Content-Length header.
        /// </summary>
        public override long ContentLength
        {
            get
            {
                return request.ContentLength;
            }
        }

        /// <summary>
        /// Gets Stream containing the body of the HTTP request.
        /// </summary>
        public override Stream InputStream
        {
            get
            {
                // Created lazily and cached, so every read goes through one wrapper and LogBody
                // sees everything that was read. If InputStream is never read, LogBody logs
                // nothing.
                if (bodyStream == null) bodyStream = new BodyLoggingStream(request.InputStream, logRequestBody);
                return bodyStream;
            }
        }

        /// <summary>
        /// Gets a value of the HTTP User-Agent header.
        /// </summary>
        public override string UserAgent
        {
            get
            {
                return request.UserAgent;
            }
        }

        /// <summary>
        /// Writes HTTP request details to the specified log. Logs only if log level is set to debug.
        /// </summary>
        /// <param name="log">Log to write to.</param>
        public void LogRequest(GalsaZa.Server.ILogger log)
        {
            // The log text is built only at debug level, so there is no string building cost
            // otherwise.
            if (log.IsDebugEnabled)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("[{0}] {1}", HttpMethod, RawUrl);
                sb.AppendLine();
                foreach (string header in Headers.Keys)
                {
                    string value = Headers[header];

                    // Hide credentials
                    if (header.Equals("Authorization", StringComparison.OrdinalIgnoreCase))
                    {
                        // IndexOf returns -1 when there is no space, which gives 0, so the whole
                        // value is masked. For "Basic abc" schemeEnd is 6, giving "Basic ***".
                        int schemeEnd = value.IndexOf(' ') + 1;
                        sb.AppendFormat("{0}: {1}{2}", header, value.Substring(0, schemeEnd), new string('*', value.Length - schemeEnd));
                    }
                    else
                    {
                        sb.AppendFormat("{0}: {1}", header, value);
                    }

                    sb.AppendLine();
                }
                log.LogDebug(sb.ToString());
            }
        }

        /// <summary>
        /// Writes HTTP request body to the specified log. Logs only if log level is set to debug.
        /// </summary>
        /// <param name="log">Log to write to.</param>
        public void LogBody(GalsaZa.Server.ILogger log)
        {
            if (log.IsDebugEnabled && bodyStream != null)
            {
                // Only the bytes the handler has already read can be part of this, so LogBody
                // should be called after the body is consumed.
                string body = bodyStream.ToString();
                if (!string.IsNullOrEmpty(body))
                {
                    log.LogDebug(body);
                }
            }
        }
    }
}
