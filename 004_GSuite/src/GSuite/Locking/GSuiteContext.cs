using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using Google.Apis.Services;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Drive.v3.Data;
using Google.Apis.Drive.v3;
using Google.Apis.Upload;
using File = Google.Apis.Drive.v3.Data.File;

namespace GSuite.Locking
{
    /// <summary>
    /// Defines context for the webdav operation.
    /// </summary>
    internal class GSuiteContext : ContextAsync<IHierarchyItemBase>
    {
        ContextAsync<GalsaZa.WebDAV.Server.IHierarchyItem> davContextBase;

        /// <summary>
        /// Request and response are shared with the wrapped context, so headers and status set
        /// through either one reach the same response.
        /// </summary>
        public GSuiteContext(ContextAsync<GalsaZa.WebDAV.Server.IHierarchyItem> davContextBase)
            : base(davContextBase.Request, davContextBase.Response)
        {
            this.davContextBase = davContextBase;
        }        

        /// <summary>
        /// Returns the <see cref="IHierarchyItemBase"/>.
        /// </summary>
        /// <param name="path"><see cref="IHierarchyItemBase.Path"/> to the file or folder.</param>
        /// <returns><see cref="IHierarchyItemBase"/>.</returns>
        public override async Task<IHierarchyItemBase> GetHierarchyItemAsync(string path)
        {
           // The as-cast yields null when the found item is not an IHierarchyItemBase, so callers
           // must check for null.
           return await davContextBase.GetHierarchyItemAsync(path) as IHierarchyItemBase;
        }

        /// <summary>
        /// Calls <see cref="ContextAsync{TItem}.BeforeResponseAsync"/> of the wrapped context.
        /// </summary>
        public override async Task BeforeResponseAsync()
        {
            // Forwarding makes the wrapped WebDAV context run its own pre-response work.
            await davContextBase.BeforeResponseAsync();
        }

    }
}
