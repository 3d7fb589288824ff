using System.Collections.Generic;

using Microsoft.Net.Http.Server;


namespace GalsaZa.Server
{
    /// <summary>
    /// Provides the object model for the current WebDAV context on .NET Core - implements <see cref="ContextAsync.Request"/>, <see cref="ContextAsync.Response"/>, <see cref="ContextAsync.RequestAsync"/> and <see cref="ContextAsync.ResponseAsync"/> methods using WebDAV context wrappers.
    /// </summary>
    /// <typeparam name="THierarchyItemAsync"><see cref="IHierarchyItemAsync"/> that represents a folder or a file in a hierarchy.  Must implement <see cref="IHierarchyItemBase"/>.</typeparam>
    public abstract class ContextWebListenerAsync<THierarchyItemAsync> : ContextAsync<THierarchyItemAsync> where THierarchyItemAsync : IHierarchyItemBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContextWebListenerAsync&lt;THierarchyItem&gt;" /> class.
        /// </summary>
        /// <param name="context"><see cref="Request"/> of a current <see cref="RequestContext"/></param>
        /// <param name="prefixes">Collection of <see cref="UrlPrefix"/>es for this web listener. List may be empty. For ability to work on http.sys see https://msdn.microsoft.com/en-us/library/windows/desktop/cc307237.aspx UrlPrefix Strings section.</param>
        /// <remarks>For ability to work on http.sys see https://msdn.microsoft.com/en-us/library/windows/desktop/cc307237.aspx UrlPrefix Strings section.</remarks>
        public ContextWebListenerAsync(RequestContext context, UrlPrefixCollection prefixes) :
            base(new global::WebListener.WebListenerRequest(context.Request, prefixes),
                new global::WebListener.WebListenerResponse(context.Response, context.DisconnectToken))
        {
        }
    }    
}
