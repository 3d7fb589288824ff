using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Class2;
using GalsaZa.WebDAV.Server.Paging;
using GalsaZa.WebDAV.Server.Search;
using GalsaZa.WebDAV.Server.DeltaV;
using System;
using System.Threading.Tasks;

namespace GSuite.Locking
{
    /// <summary>
    /// Defines context for the webdav operation.
    /// </summary>
    internal class DavContext : ContextAsync<GalsaZa.WebDAV.Server.IHierarchyItem>
    {
        ContextAsync<IHierarchyItemBase> contextAsync;

        public DavContext(ContextAsync<IHierarchyItemBase> contextAsync)
            : base(contextAsync.Request, contextAsync.Response)
        {
            this.contextAsync = contextAsync;
            // A fresh WebDAV engine is created because the wrapped context's engine has a
            // different type; only encoding and logger are carried over, so log output and
            // response encoding match.
            GalsaZa.WebDAV.Server.DavEngineAsync davEngine = new GalsaZa.WebDAV.Server.DavEngineAsync();
            davEngine.ContentEncoding = contextAsync.Engine.ContentEncoding;
            davEngine.Logger = contextAsync.Engine.Logger;
            this.Engine = davEngine;
        }

        /// <summary>
        /// Gets the item specified.
        /// </summary>
        /// <param name="path">Path to the file or folder.</param>
        /// <returns>Item at the path.</returns>
        public override async Task<GalsaZa.WebDAV.Server.IHierarchyItem> GetHierarchyItemAsync(string path)
        {    
            // Items that are not WebDAV hierarchy items come back as null instead of throwing.
            return await contextAsync.GetHierarchyItemAsync(path) as GalsaZa.WebDAV.Server.IHierarchyItem;
        }

        /// <summary>
        /// Calls <see cref="ContextAsync{TItem}.BeforeResponseAsync"/> of the wrapped context.
        /// </summary>
        public override async Task BeforeResponseAsync()
        {
            // Forwarding keeps the wrapped context's pre-response work running when the response
            // goes out through this wrapper.
            await contextAsync.BeforeResponseAsync();
        }
    }
}
