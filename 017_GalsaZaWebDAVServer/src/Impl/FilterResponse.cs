using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using GalsaZa.Server;

#pragma warning disable 1591

namespace GalsaZa.WebDAV.Server.Impl
{
    /// <summary>
    /// Filters response sent to client and optionally logs it.
    /// </summary>
    class FilterResponse : ResponseAsync
    {
        /// <summary>
        /// Every setter forwards to this wrapped response; this class only keeps copies of the
        /// values for the debug log.
        /// </summary>
        readonly ResponseAsync response = null;

        /// <summary>
        /// Copy of the headers kept only for logging. A later write of the same name replaces the
        /// earlier one, so the log shows the last value per name.
        /// </summary>
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        internal bool CalcContentLength { get; set; }
        FilterStreamOutput outputStream = null;
        readonly bool logOutput;
        string description;

        FilterRequest request;
        ILogger logger;
        bool headersLogged;


        public FilterStreamOutput FilterOutputStream
        {
            get
            {
                if (outputStream == null)
                {
                    // The request body is logged before the response headers, and both before the
                    // first body byte, so the log reads request first, then response.
                    request.LogBody(logger);

                    logHeaders();

                    //We must calculate length, otherwise sometimes we get "Specified method is not supported" exception
                    //when trying to read Response.InputStream on the server.
                    outputStream = new FilterStreamOutput(response.OutputStream, CalcContentLength, logOutput);
                }
                return outputStream;
            }
        }

        /// <summary>
        /// Wraps <see cref="ResponseAsync"/> and allows to log the response.
        /// </summary>
        /// <param name="request">FilterRequest</param>
        /// <param name="response"><see cref="ResponseAsync"/> object to wrap.</param>
        /// <param name="calcContentLength">True to calculate body length for HEAD request.</param>
        /// <param name="logOutput">True to log response output stream.</param>
        /// <param name="logger">Logger.</param>
        public FilterResponse(FilterRequest request, ResponseAsync response, bool calcContentLength, bool logOutput, ILogger logger)
        {
            this.response = response;
            this.CalcContentLength = calcContentLength;
            this.logOutput = logOutput;

            this.request = request;
            this.logger = logger;
        }




        public override int StatusCode
        {
            get { return response.StatusCode; }
            set { response.StatusCode = value; }
        }

        public override string StatusDescription
        {
            set
            {
                response.StatusDescription = value;
                // Kept here so logHeaders can put it in the status line.
                description = value;
            }
        }

        public override string ContentType
        {
            set
            {
                response.ContentType = value;
                headers["Content-Type"] = value;
            }
        }

        public override System.Text.Encoding ContentEncoding
        {
            set { response.ContentEncoding = value; }
        }

        public override long ContentLength
        {
            set
            {
                response.ContentLength = value;
                headers["Content-Length"] = value.ToString();
            }
        }

        public override Stream OutputStream
        {
            get { return FilterOutputStream; }
        }

        public override void AddHeader(string name, string value)
        {
            response.AddHeader(name, value);

            // Value can be updated later.
            headers[name] = value;
        }

        /// <summary>
        /// Recorded for the log only; it is never sent to the client.
        /// </summary>
        public void AddDebugHeader(string name, string value)
        {
            headers[name] = value;
        }

        public override void Clear()
        {
            response.Clear();
        }

        public void LogBody()
        {
            logHeaders();

            // outputStream stays null if nothing requested the output stream; then only headers
            // are logged. Call this before FinishWriting, because the buffer is released there and
            // ToString then returns an empty string.
            if (logger.IsDebugEnabled && outputStream != null)
            {
                string body = outputStream.ToString();
                if (!string.IsNullOrEmpty(body))
                {
                    logger.LogDebug(body);
                }
            }
        }

        private void logHeaders()
        {
            if (!this.headersLogged && logger.IsDebugEnabled)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("HTTP/1.1 {0} {1}", StatusCode, description); sb.AppendLine();
                foreach (KeyValuePair<string, string> header in headers)
                {
                    sb.AppendFormat("{0} : {1}", header.Key, header.Value); sb.AppendLine();
                }
                logger.LogDebug(sb.ToString());
            }

            // Set even when debug logging is off, so headers are written to the log at most once,
            // by the first call.
            this.headersLogged = true;
        }

        public override bool IsClientConnected
        {
            get { return response.IsClientConnected; }
        }

        internal async Task FinishWriting(ResponseAsync resp)
        {
            // Only when the output stream was buffering; otherwise the bytes already went straight
            // to the underlying stream.
            if (CalcContentLength || logOutput)
            {
                try
                {
                    // Set before the buffer is copied out, because once body bytes reach the
                    // underlying stream the headers may already be sent.
                    resp.ContentLength = FilterOutputStream.OutputContentLength;
                    await FilterOutputStream.FinishWritingAsync();
                }
                catch (InvalidOperationException)
                {
                    // VirtualPathProvider closes Response output stream when file is being transferred.
                    // Next time the library tries to access Response.OutputStream it fails.
                    // We can not detect whether the output stream is open.
                }
                catch
                {
                    // Can not log here. Output stream is already closed.
                }
            }
        }
    }
}
