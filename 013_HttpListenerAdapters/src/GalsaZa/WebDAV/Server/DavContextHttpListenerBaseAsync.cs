using System;
using System.Net;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// Implements WebDAV request context for HttpListener. 
    /// </summary>
    [Obsolete("This Context is obsolete. Use Context from GalsaZa.Server.HttpListener package.")]
    public abstract class DavContextHttpListenerBaseAsync : GalsaZa.Server.ContextAsync<IHierarchyItem>
    {
        /// <param name="context"><see cref="GalsaZa.Server.ContextAsync{T}"/></param>
        public DavContextHttpListenerBaseAsync(HttpListenerContext context, HttpListenerPrefixCollection prefixes) : 
            base(new HttpListenerAdapters.HttpListenerRequestAdapter(context.Request, prefixes), new HttpListenerAdapters.HttpListenerResponseAdapter(context.Response))
        {
        }

    }
}
