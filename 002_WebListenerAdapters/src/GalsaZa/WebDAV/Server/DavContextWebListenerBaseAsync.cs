using Microsoft.Net.Http.Server;
using WebListenerAdapters;

namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// Abstract class that provides Web Listener interface implementation. 
    /// Instance of this class is created for each WebDAV request and provides access to the WebDAV request parameters and WebDAV response.
    /// </summary>
    public abstract class DavContextWebListenerBaseAsync : DavContextBaseAsync
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">Parameter passed to callback function handling WebDAV request.</param>
        /// <param name="prefixes">Web Server URL prefixes.</param>
        public DavContextWebListenerBaseAsync(RequestContext context, UrlPrefixCollection prefixes)
            : base(new WebListenerDavRequest(context.Request, prefixes), new WebListenerDavResponse(context.Response))
        { }
    }
}
