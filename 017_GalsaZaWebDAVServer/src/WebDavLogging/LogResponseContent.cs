/*
 * Passes a WebDAV request and response through to the wrapped objects while capturing their
 * headers and bodies for debug logging. The request wrapper replaces the input stream with a
 * RequestBodyStream the first time it is read. The response wrapper copies the headers that are
 * set through it into a dictionary and replaces the output stream with a ResponseBodyStream. The
 * first time the output stream is accessed, the request body is logged and then the response
 * headers. LogResponseBody then logs any headers not yet logged and the captured response body.
 * When buffering is on, CopyBodyTo sets the target's content length from the buffered size and
 * then flushes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Extensibility;

namespace WebDavLogging
{
    internal class DavRequestWrapper : DavRequest
    {
        /// <summary>
        /// The wrapped request; every member except InputStream returns its value directly.
        /// </summary>
        private readonly DavRequest _source;
        private readonly bool _logContentBody;
        /// <summary>
        /// Created on the first InputStream access and null until then, in which case
        /// LogRequestBody writes nothing.
        /// </summary>
        private RequestBodyStream _responseStream;

        public DavRequestWrapper(DavRequest source, bool logContentBody)
        {
            _source = source;
            _logContentBody = logContentBody;
        }

        public override string RawUrl
        {
            get { return _source.RawUrl; }
        }

        public override string UrlPrefix
        {
            get { return _source.UrlPrefix; }
        }

        public override string ApplicationPath
        {
            get { return _source.ApplicationPath; }
        }

        public override string HttpMethod
        {
            get { return _source.HttpMethod; }
        }

        public override System.Collections.Generic.IDictionary<string, string> Headers
        {
            get { return _source.Headers; }
        }

        public override string ContentType
        {
            get { return _source.ContentType; }
        }

        public override Encoding ContentEncoding
        {
            get { return _source.ContentEncoding; }
        }

        public override Int64 ContentLength
        {
            get { return _source.ContentLength; }
        }

        public override Stream InputStream
        {
            get
            {
                // One instance is reused, so every reader shares the same stream, and whatever it
                // captured is what LogRequestBody reports.
                if (_responseStream == null)
                    _responseStream = new RequestBodyStream(_source.InputStream, _logContentBody);
                return _responseStream;
            }
        }

        public override string UserAgent
        {
            get { return _source.UserAgent; }
        }

        /// <summary>
        /// Writes a title line with the method and URL, then one line per header; the whole text is
        /// built only when debug logging is enabled.
        /// </summary>
        public void LogRequest(ILogger logger)
        {

            if (logger.IsDebugEnabled)
            {
                StringBuilder requestHeaders = new StringBuilder();
                requestHeaders.AppendFormat(LocalizedText.RequestTitle, HttpMethod, RawUrl);
                requestHeaders.AppendLine();
                foreach (string headerName in Headers.Keys)
                {
                    string strVal = Headers[headerName];

                    // The header name is compared without regard to case, so "authorization" and
                    // "AUTHORIZATION" are both masked.
                    if (headerName.Equals(LocalizedText.LHAauthorization, StringComparison.OrdinalIgnoreCase))      //do not log Auth header content
                    {
                        // Keeps up to the first 6 characters of the header value and replaces every
                        // remaining character with one '*', so the logged length matches the real
                        // length; a 20-character value logs 6 characters plus 14 asterisks.
                        int shown = Math.Min(6, strVal.Length);
                        requestHeaders.AppendFormat(LocalizedText.RequestHeaderHidden, headerName, strVal.Substring(0, shown), new string('*', strVal.Length - shown));
                    }
                    else
                    {
                        requestHeaders.AppendFormat(LocalizedText.RequestHeader, headerName, strVal);
                    }
                    requestHeaders.AppendLine();
                }
                logger.LogDebug(requestHeaders.ToString());
            }
        }

        public void LogRequestBody(ILogger logger)
        {
            // Logs only if the handler actually read InputStream, and skips the call when the
            // stream's ToString returns null or empty.
            if (logger.IsDebugEnabled && _responseStream != null)
            {
                string operationInfo = _responseStream.ToString();
                if (!string.IsNullOrEmpty(operationInfo))
                {
                    logger.LogDebug(operationInfo);
                }
            }
        }

    }

    internal class DavResponseWrapper : DavResponse
    {
        private readonly DavResponse _originalResponse;
        private ResponseBodyStream _responseStream;
        private readonly bool _logResponseContentBody;
        /// <summary>
        /// Headers set through this wrapper, kept only for logging; a later value for the same name
        /// overwrites the earlier one, so only the last value is logged.
        /// </summary>
        private readonly Dictionary<string, string> _headers;
        /// <summary>
        /// StatusDescription has only a setter, so this field keeps the value for the log title; it
        /// is null if it was never set.
        /// </summary>
        private string _statusDescription;
        private readonly DavRequestWrapper _source;
        private readonly ILogger _logger;
        /// <summary>
        /// Makes sure the headers are logged at most once, whether BodyStream or LogResponseBody
        /// gets there first.
        /// </summary>
        private bool _responseHeadersLogged;
        private bool _buffered;

        internal bool Buffered
        {
            get { return _buffered; }
            set { _buffered = value; }
        }
        public ResponseBodyStream BodyStream
        {
            get
            {
                if (_responseStream == null)
                {
                    // The request body is logged before the response headers and before the output
                    // stream exists, so the log reads request first, then response. The header
                    // snapshot is taken here, so headers added after the first OutputStream access
                    // are left out of the log.
                    _source.LogRequestBody(_logger);

                    LogResponseHeaders();

                    // Buffered is read when the stream is created; changing it later does not
                    // affect this stream, but it does change what CopyBodyTo does.
                    _responseStream = new ResponseBodyStream(_originalResponse.OutputStream, Buffered, _logResponseContentBody);
                }
                return _responseStream;
            }
        }

        public DavResponseWrapper(DavRequestWrapper source, DavResponse originalResponse, bool buffered, bool logResponseContent, ILogger logger)
        {
            _headers = new Dictionary<string, string>();
            _originalResponse = originalResponse;
            Buffered = buffered;
            _logResponseContentBody = logResponseContent;

            _source = source;
            _logger = logger;
        }

        public override int StatusCode
        {
            get
            {
                return _originalResponse.StatusCode;
            }
            set
            {
                _originalResponse.StatusCode = value;
            }
        }

        public override string StatusDescription
        {
            set
            {
                _originalResponse.StatusDescription = value;
                _statusDescription = value;
            }
        }


        public override string ContentType
        {
            set
            {
                _originalResponse.ContentType = value;
                // Recorded under a fixed name so it appears in the log alongside headers added
                // with AddHeader.
                _headers[LocalizedText.LHAcontentType] = value;
            }
        }


        public override Encoding ContentEncoding
        {
            set { _originalResponse.ContentEncoding = value; }
        }


        public override long ContentLength
        {
            set
            {
                _originalResponse.ContentLength = value;
                _headers[LocalizedText.LHAcontentLength] = value.ToString();
            }
        }


        public override Stream OutputStream
        {
            get { return this.BodyStream; }
        }

        public override void AddHeader(string name, string value)
        {
            _originalResponse.AddHeader(name, value);
            _headers[name] = value;
        }

        /// <summary>
        /// Adds a header to the log only; the underlying response never receives it.
        /// </summary>
        public void RecordHeader(string name, string value)
        {
            _headers[name] = value;
        }

        public override void Clear()
        {
            // The recorded headers are not cleared, so headers set before this call still appear
            // in the log.
            _originalResponse.Clear();
        }

        public void LogResponseBody()
        {
            LogResponseHeaders();

            // A null stream means no output was ever requested, so only the headers get logged.
            if (_logger.IsDebugEnabled && _responseStream != null)
            {
                string operationInfo = _responseStream.ToString();
                if (!string.IsNullOrEmpty(operationInfo))
                {
                    _logger.LogDebug(operationInfo);
                }
            }
        }

        void LogResponseHeaders()
        {
            if (!_responseHeadersLogged && _logger.IsDebugEnabled)
            {
                StringBuilder responseHeaders = new StringBuilder();
                responseHeaders.AppendFormat(LocalizedText.ResponseTitle, StatusCode, _statusDescription);
                responseHeaders.AppendLine();
                foreach (KeyValuePair<string, string> pair in _headers)
                {
                    responseHeaders.AppendFormat(LocalizedText.ResponseHeader, pair.Key, pair.Value);
                    responseHeaders.AppendLine();
                }
                _logger.LogDebug(responseHeaders.ToString());
            }
            // Set even when debug logging is off, so turning debug on later will not log this
            // response's headers.
            _responseHeadersLogged = true;
        }

        public override bool IsClientConnected
        {
            get { return _originalResponse.IsClientConnected; }
        }

        /// <summary>
        /// Does nothing when the response is not buffered. Reading BodyStream creates the stream if
        /// it does not exist yet, which also triggers the request-body and header logging. The
        /// content length is set from the buffered size before the flush sends the bytes. Any
        /// exception from sizing or flushing is caught and discarded.
        /// </summary>
        internal void CopyBodyTo(DavResponse response)
        {
            if (Buffered) try
                {
                    response.ContentLength = this.BodyStream.Size;
                    this.BodyStream.FlushBuffer();
                }
                catch (InvalidOperationException) { }
                catch { }
        }
    }
}
