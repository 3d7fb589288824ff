using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;

namespace GalsaZa.WebDAV.Server.Extensibility
{
    /// <summary>
    /// Wraps <see cref="HttpRequest"/> and provides data in the format required by GalsaZa WebDAV Server Engine.
    /// </summary>
    public class IisRequest : GalsaZa.Server.RequestAsync
    {
        private readonly HttpRequest request;
        private readonly IDictionary<string, string> headers;

        /// <summary>
        /// Initializes <see cref="IisRequest"/> instance with the specified paramaters.
        /// </summary>
        /// <param name="request"><see cref="HttpRequest"/> instance.</param>
        public IisRequest(HttpRequest request)
        {
            this.request = request;
            // Headers are copied once here, so later changes to the request's header collection
            // are not seen through Headers.
            headers = GetHeaders(this.request.Headers);
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>See base class.</returns>
        public override string RawUrl
        {
            get
            {
                // using HTTP_URL instead of Request.RawUrl because RawUrl
                // is unescaped by ASP.NET
                return (String.IsNullOrEmpty(this.request.ServerVariables["HTTP_URL"]) ? request.Url.AbsoluteUri : this.request.ServerVariables["HTTP_URL"]);
            }
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>See base class.</returns>
        public override string UrlPrefix
        { 
            get 
            { 
                return request.Url.Scheme + "://" + request.Url.Host + (request.Url.Port == 80 ? string.Empty : ":" +  request.Url.Port); 
            } 
        }
        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>See base class.</returns>
        public override string ApplicationPath
        { 
            get 
            {
                int applicationPathLength = request.ApplicationPath.Length;
                // Taking the prefix from RawUrl rather than returning ApplicationPath keeps the
                // client's escaping and casing; this assumes RawUrl is at least as long as
                // ApplicationPath, otherwise Substring throws.
                string result = this.request.RawUrl.Substring(0, applicationPathLength);

                return result; 
            } 
        }
        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>See base class.</returns>
        public override string HttpMethod 
        { 
            get 
            {
                return request.HttpMethod; 
            } 
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>See base class.</returns>
        public override IDictionary<string, string> Headers 
        { 
            get 
            { 
                return headers; 
            } 
        }   
        
        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>See base class.</returns>
        public override string ContentType
        {
            get { return request.ContentType; }
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>See base class.</returns>
        public override Encoding ContentEncoding
        {
            get { return request.ContentEncoding; }
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>See base class.</returns>
        public override long ContentLength 
        { 
            get 
            {
                //if this is a chunked request - it is impossible to get actual content length 
                //without parsing the body. -1 is returned if Content-Length header is not sent.
                return (request.Headers["Content-Length"] != null) ? request.ContentLength : -1;
            } 
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>See base class.</returns>
        public override Stream InputStream
        {
            get
            {
                // A test run supplies its own body stream, so the hosting server's stream is never
                // touched in that case.
                if (TestContext.IsTestRun())
                { 
                    return TestContext.InputStream(); 
                }
                // The worker request type is read through the current context's service provider;
                // when it is null the request is treated as not coming from the development web
                // server.
                object workerRequest = ((IServiceProvider)System.Web.HttpContext.Current).GetService(typeof(HttpWorkerRequest));
                bool webDevServer = workerRequest != null && workerRequest.GetType().FullName == "Microsoft.VisualStudio.WebHost.Request";
                // .NET 4+ InputStream does not consume request body without setting EnableHeaderChecking to false 
                // which make WebDAV not compliant with RFC
                // use GetBufferlessInputStream() which does not caches request content
                if (request.GetType().Assembly.GetName().Version.Major >= 4 && !webDevServer)
                {
                    // Reflection keeps this compiling against assemblies without
                    // GetBufferlessInputStream; the method is looked up only once the System.Web
                    // major version is 4 or higher.
                    return (Stream)typeof(HttpRequest).GetMethod("GetBufferlessInputStream", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, new Type[] { }, null)
                                .Invoke(request, new object[] { });
                }
                else
                    return request.InputStream; 
            }
        }


        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>See base class.</returns>
        public override string UserAgent
        {
            get
            {
                return request.UserAgent;
            }
        }

        private IDictionary<string, string> GetHeaders(System.Collections.Specialized.NameValueCollection headersCollectiton)
        {
            // Lookups ignore case because HTTP header names are case-insensitive; "content-type"
            // and "Content-Type" reach the same entry.
            Dictionary<string, string> headersDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string key in headersCollectiton.Keys)
            {
                // A key that has already been added keeps its first value, so a later duplicate
                // that differs only in case is dropped rather than making Add throw.
                if (!headersDict.ContainsKey(key))
                    headersDict.Add(key, headersCollectiton[key]);
            }
            return headersDict;
        }
    }
}
