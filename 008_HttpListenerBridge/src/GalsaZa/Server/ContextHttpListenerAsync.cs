using System.Net;
using HttpListenerBridge;

namespace GalsaZa.Server
{
    /// <summary>
    /// Provides properties and methods to handle request and response using HttpListenerContext.
    /// </summary>
    public abstract class ContextHttpListenerAsync<THierarchyItem>
        : ContextAsync<THierarchyItem> where THierarchyItem : IHierarchyItemBase
    {
        /// <summary>
        /// Creates a context that wraps the request and response of an HttpListenerContext.
        /// </summary>
        /// <param name="context">HttpListenerContext instance.</param>
        /// <param name="prefixes">HttpListenerPrefixCollection instance.</param>
        public ContextHttpListenerAsync(HttpListenerContext context, HttpListenerPrefixCollection prefixes) : base(new HttpListenerRequestAsync(context.Request, prefixes), new HttpListenerResponseAsync(context.Response))
        {
        }
    }
}
