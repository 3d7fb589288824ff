using Adapters;
using Microsoft.AspNetCore.Http;

namespace GalsaZa.Server
{
    /// <summary>
    /// Context implementation for ASP.NET Core.
    /// </summary>
    public abstract class ContextCoreAsync<THierarchyItemAsync> : ContextAsync<THierarchyItemAsync> where THierarchyItemAsync : IHierarchyItemBase
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="context"><inheritdoc cref="M:GalsaZa.Server.ContextAsync`1.#ctor(GalsaZa.Server.RequestAsync,GalsaZa.Server.ResponseAsync)"/></param>
        public ContextCoreAsync(HttpContext context) : base(new RequestAdapter(context.Request), new ResponseAdapter(context.Response))
        {
        }
    }
}
