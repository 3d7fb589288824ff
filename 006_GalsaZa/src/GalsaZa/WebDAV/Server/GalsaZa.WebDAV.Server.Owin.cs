using System;
using Microsoft.Owin;
using GalsaZa.Server;
using OwinAdapters;

namespace GalsaZa.WebDAV.Server
{
    /// <summary>
    /// Base class for implementing Context object based on Microsoft.Owin request and response objects.
    /// Use this class to implement your own Context class.
    /// </summary>
    /// <remarks>
    /// This Context is obsolete. Use Context from GalsaZa.Server.Owin package.
    /// </remarks>
    [Obsolete("This Context is obsolete. Use Context from GalsaZa.Server.Owin package.")]
    public abstract class DavContextOwinBaseAsync : ContextAsync<IHierarchyItem>
    {
        /// <summary>
        /// Creates instance of the <see cref="ContextAsync{T}"/>.
        /// </summary>
        /// <param name="context">Owin context.</param>
        public DavContextOwinBaseAsync(IOwinContext context)
            : base(new OwinRequestAdapter(context.Request), new OwinResponseAdapter(context.Response))
        {
        }
    }
}
