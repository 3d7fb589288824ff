using System;
using System.IO;
using System.Linq;
using System.Net;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Impl;

namespace HttpListenerAdapters
{
    /// <summary>
    /// Works out the application's base path from the listener prefixes that match the request URL.
    /// </summary>
    internal class ApplicationPathResolver
    {
        /// <summary>
        /// Gets the application path from request raw url.
        /// This method uses knowledge of what prefixed were used while starting HTTPListener.
        /// </summary>
        /// <param name="rawUrl">Raw url from request.</param>
        /// <param name="listenerPrefixes">Prefixes that WebDAV HttpListener will process requests for.</param>
        public static string ResolveApplicationPath(string rawUrl, HttpListenerPrefixCollection listenerPrefixes)
        {
            string commonPrefix = string.Empty;

            foreach (string prefix in listenerPrefixes)
            {
                //get application path from the prefix
                //Prefix = http://localhost:6080/webdav
                //AppPath = webdav

                //skip scheme and authority
                int lastIndexOfPrefix = prefix.IndexOf("://");
                lastIndexOfPrefix = prefix.IndexOf('/', lastIndexOfPrefix + 3);

                // Gives "/webdav/" for the example prefix, or "/" for a root prefix.
                string appPathFromBaseUrl = prefix.Substring(lastIndexOfPrefix);
                // A root prefix stays "/". Any longer path loses its trailing slash, so "/webdav/"
                // becomes "/webdav" and also matches a raw URL of exactly "/webdav".
                if (appPathFromBaseUrl.Length > 1)
                {
                    string str = appPathFromBaseUrl.Substring(0, appPathFromBaseUrl.Length - 1); // remove '/' at the end
                    appPathFromBaseUrl = str; // update the original string
                }

                // The match ignores case. When several prefixes match, the longest one wins, so
                // "/webdav/files" is chosen over "/webdav" for "/webdav/files/a.txt".
                if (rawUrl.StartsWith(appPathFromBaseUrl, StringComparison.InvariantCultureIgnoreCase) && appPathFromBaseUrl.Length > commonPrefix.Length)
                {
                    //Raw url starts with the min part, so make it more specific
                    commonPrefix = appPathFromBaseUrl;
                }

            }
            // Adds the slash back, so "/webdav" returns "/webdav/". A root match returns "/", and
            // no match returns an empty string.
            return commonPrefix.Length > 1 ? commonPrefix + "/" : commonPrefix;
        }

    }

    /// <summary>
    /// Some times the clients closes the connection to the server 
    /// while WebDAV Ntfs is serving it. If this happens the HttpListenerException exception will be thrown.
    /// This stream looks for exceptions on read operations. 
    /// </summary>
    internal class ListenerReadStream : StreamAdaptorBase
    {
        public ListenerReadStream(Stream baseStream) : base(baseStream)
        {
        }
        /// <summary>
        /// Returns 0 when the listener throws, which callers read as end of stream. A dropped
        /// upload therefore looks like a short body, not an error.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int numRead = 0;
            try
            {
                numRead = base.Read(buffer, offset, count);
            }
            catch (HttpListenerException)
            {
                return 0;
            }

            return numRead;
        }
    }

    /// <summary>
    /// Some times the clients closes the connection to the server 
    /// while WebDAV Ntfs is serving it. If this happens the HttpListenerException exception will be thrown.
    /// This stream looks for exceptions and sets IsConnected.
    /// </summary>
    internal class ListenerWriteStream : StreamAdaptorBase
    {
        public ListenerWriteStream(Stream baseStream) : base(baseStream)
        {
            IsConnected = true;
        }

        /// <summary>
        /// Gets whether the client connection is still active.
        /// </summary>
        internal bool IsConnected { get; private set; }


        /// <summary>
        /// After the first listener failure, later writes are dropped silently so the transfer can
        /// finish without more exceptions.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!IsConnected)
            {
                //After the excpetion was thrown, we started getting exceptions on each put stream operation. 
                //This check does not affect the performance and avoids these exceptions.
                return;
            }

            try
            {
                base.Write(buffer, offset, count);
            }
            catch (HttpListenerException)
            {
                // The exception is swallowed. Only IsConnected shows that the data was lost.
                IsConnected = false;
            }
        }
    }
}
