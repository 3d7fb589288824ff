/*
 * Exposes a listener request through the DavRequest members the WebDAV engine reads. The
 * constructor copies the headers into a case-insensitive dictionary. BasePath is computed from the
 * server's URL prefixes on first use and then cached. The other properties pass through to the
 * underlying request with small conversions.
 */
using System;
using System.Text;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using GalsaZa.WebDAV.Server.Extensibility;
using Microsoft.Net.Http.Server;

namespace WebListenerAdapters
{
    internal class WebListenerDavRequest : DavRequest
    {
        private readonly Request m_request;
        /// <summary>
        /// Filled once in the constructor, so header lookups never touch the listener request again
        /// and ignore case.
        /// </summary>
        private readonly IDictionary<string, string> m_headers;
        private readonly UrlPrefixCollection m_prefixes;

        internal WebListenerDavRequest(Request request, UrlPrefixCollection prefixes)
        {
            this.m_request = request;
            this.m_prefixes = prefixes;

            // A header with several values becomes one comma-joined string, e.g. two Accept values
            // "a" and "b" give "a,b".
            m_headers = request.Headers
                .ToDictionary(
                    item => item.Key,
                    item => string.Join(",", (string[])item.Value),
                    StringComparer.OrdinalIgnoreCase);
        }

        #region DavRequest

        /// <summary>
        /// Null until BasePath is first read; later reads return the cached value.
        /// </summary>
        private string m_path;
        public override string BasePath
        {
            get
            {
                if (m_path == null)
                {
                    m_path = GetVirtualPathRoot(m_request.RawUrl, m_prefixes);
                }
                return m_path;
            }
        }
        /// <summary>
        /// Gets the virtual path root to the application.
        /// </summary>
        /// <returns>Returns the virtual path root to the application.</returns>
        private static string GetVirtualPathRoot(string requestUri, UrlPrefixCollection prefixes)
        {
            // Chooses the longest prefix path that begins the raw URL. If none matches, the result
            // stays empty.
            string virtualPathRoot = string.Empty;
            foreach (var prefix in prefixes)
            {
                string preifxPath = prefix.FullPrefix;
                int index = preifxPath.IndexOf("://");
                index = preifxPath.IndexOf('/', index + 3);
                string prefixRelative = preifxPath.Substring(index);

                // Removes the final character of any path longer than "/", so "/dav/" becomes
                // "/dav" and a bare "/" is kept.
                if (prefixRelative.Length > 1)
                {
                    // 'http://some.host' or 'http://some.host/' without '/' at the end
                    string tmp = prefixRelative.Substring(0, prefixRelative.Length - 1);
                    prefixRelative = tmp;
                }

                if (requestUri.StartsWith(prefixRelative, StringComparison.OrdinalIgnoreCase))
                {
                    // Only a longer match replaces the current one, so "/dav/files" wins over
                    // "/dav" for the URL "/dav/files/a.txt".
                    if(prefixRelative.Length > virtualPathRoot.Length)
                    {
                        virtualPathRoot = prefixRelative;
                    }
                }
            }

            // Adds the trailing slash back, so "/dav" is returned as "/dav/" while "/" and empty
            // are returned unchanged.
            return virtualPathRoot.Length > 1 ? (virtualPathRoot + "/") : virtualPathRoot;
        }

        public override Encoding ContentEncoding
        {
            get
            {
                Encoding encoding = Encoding.UTF8; //default
                string contentType = this.m_request.ContentType;
                if (string.IsNullOrEmpty(contentType))
                {
                    return encoding;
                }
                // Only the segment after the first ';' is read. For text/xml; charset="utf-8" that
                // segment is split on '=' and quotes and spaces are trimmed, leaving utf-8.
                string[] values = contentType.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                if (values.Length > 1)
                {
                    string[] param = values[1].Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (param.Length > 1)
                    {
                        try
                        {
                            encoding = Encoding.GetEncoding(param[1].Trim(new char[] { '"', ' ' }));
                        } catch { /* Ignore invalid encoding passed by the client. Default encoding will be used (UTF-8). */}
                    }
                }
                return encoding;
            }
        }

        public override long ContentLength
        {
            get
            {
                // -1 stands for an unknown length when the request carries no Content-Length.
                if (!m_request.ContentLength.HasValue)
                {
                    return -1;
                }
                else
                {
                    return m_request.ContentLength.Value;
                }
            }
        }

        public override string ContentType
        {
            get { return m_request.ContentType; }
        }

        public override IDictionary<string, string> Headers
        {
            get { return m_headers; }
        }

        public override string Method
        {
            get { return m_request.Method; }
        }

        public override Stream InputStream
        {
            get { return m_request.Body; }
        }

        public override string RawUrl
        {
            get { return m_request.RawUrl; }
        }

        public override string ServerAddress
        {
            get {
                // Keeps only the host name from the first Host value, so "example.org:8080" gives
                // "example.org".
                var host = m_request.Headers["Host"].First().Split(':').First();
                // The port comes from the local port, and it is left out only when it equals 80.
                return m_request.Scheme + "://" + host + (m_request.LocalPort == 80 ? string.Empty : ":" + m_request.LocalPort); }
        }

        public override string UserAgent
        {
            get { return this.m_request.Headers["User-Agent"]; }
        }

        #endregion

    }
}
