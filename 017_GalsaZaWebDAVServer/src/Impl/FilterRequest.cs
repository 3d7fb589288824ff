/*
 * Wraps an incoming request so that every property reads straight through to the wrapped request,
 * except the body stream, which is replaced by a FilterStreamInput created on first access.
 * LogHeaders writes the method, URL and all headers at debug level, masking the credential part of
 * Authorization. LogBody logs the filter stream's ToString text, so it can only write something
 * after InputStream has been read; if nothing touched the body, it writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl
{
    internal class FilterRequest : RequestAsync
    {
        /// <summary>
        /// The wrapped request; every property except InputStream forwards to it.
        /// </summary>
        RequestAsync request;
        FilterStreamInput inputStream;
        /// <summary>
        /// Passed on to the FilterStreamInput when it is created.
        /// </summary>
        bool logInput;

        public FilterRequest(RequestAsync request, bool logInput)
        {
            this.request = request;
            this.logInput = logInput;
        }

        #region RequestAsync members

        public override String RawUrl
        {
            get 
            {
                return request.RawUrl;
            }
        }

        public override String UrlPrefix
        {
            get
            {
                return request.UrlPrefix;
            }
        }

        public override String ApplicationPath
        {
            get
            {
                return request.ApplicationPath;
            }
        }

        public override String HttpMethod
        {
            get 
            {
                return request.HttpMethod;
            }
        }

        public override IDictionary<String, String> Headers
        {
            get 
            {
                return request.Headers;
            }
        }

        public override String ContentType
        {
            get 
            {
                return request.ContentType;
            }
        }

        public override Encoding ContentEncoding
        {
            get 
            {
                return request.ContentEncoding;
            }
        }

        public override long ContentLength
        {
            get 
            {
                return request.ContentLength;
            }
        }

        
        public override Stream InputStream
        {
            get
            {
                // Created lazily and cached, so every caller shares one wrapper and one read
                // position over the underlying stream.
                if (inputStream == null)
                    inputStream = new FilterStreamInput(request.InputStream, logInput);

                return inputStream;
            }
        }

        public override String UserAgent
        {
            get
            {
                return request.UserAgent;
            }
        }

        #endregion

        public void LogHeaders(ILogger logger)
        {
            // The whole header dump is skipped unless debug logging is on, so no string building
            // happens otherwise.
            if (logger.IsDebugEnabled)
            {
                StringBuilder rh = new StringBuilder();
                rh.AppendFormat("[{0}] {1}", HttpMethod, RawUrl);
                rh.AppendLine();
                foreach (string header in Headers.Keys)
                {
                    string val = Headers[header];
                    if (header.Equals("Authorization", StringComparison.OrdinalIgnoreCase) && val != null)
                    {
                        // visible is the index just past the first space, so the scheme stays
                        // readable and the rest is starred: "Basic abc123" keeps "Basic " and
                        // prints six asterisks. With no space, IndexOf returns -1, visible is 0
                        // and the whole value is masked.
                        int visible = val.IndexOf(' ') + 1;
                        rh.AppendFormat("{0}: {1}{2}", header, val.Substring(0, visible), new String('*', val.Length - visible));
                    }
                    else
                    {
                        rh.AppendFormat("{0}: {1}", header, val);
                    }
                    rh.AppendLine();
                }

                logger.LogDebug(rh.ToString());
            }
        }

        public void LogBody(ILogger logger)
        {
            // inputStream stays null until InputStream has been read, so a request whose body was
            // never read logs no body.
            if (logger.IsDebugEnabled && inputStream != null)
            {
                string rec = inputStream.ToString();
                if (!string.IsNullOrEmpty(rec))
                {
                    logger.LogDebug(rec);
                }
            }            
        }

    }
}
