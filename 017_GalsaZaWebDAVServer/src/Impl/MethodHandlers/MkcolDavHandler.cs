/*
 * Creates a collection at the request URL after the conditional-header check. It refuses with 405
 * when an item already exists there, and with 415 when the request has a body. The parent is
 * resolved from the URL and the new collection is created under it by name. The new collection is
 * released at once, the parent is released in finally, and then 201 Created is set.
 */
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// MKCOL method handler. Creates a folder at the request URL.
    /// </summary>
    [MethodHandler("MKCOL")]
    internal class MkcolDavHandler : BaseDavHandler
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            // Every item applies, null included, because MKCOL targets URLs with no item yet; the
            // existing-item case is rejected inside.
            return true;
        }

        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            // An existing item at the URL gives 405.
            if (item != null)
                throw new DavException("The item already exists.", DavStatus.NOT_ALLOWED);

            if (context.Request.NotNullRequestBody())
                throw new DavException("MKCOL with a request body is not supported.", DavStatus.UNSUPPORTED_MEDIA_TYPE);

            string path = context.Request.GetRequestPath();
            IItemCollection parent = null;
            try
            {
                parent = await UrlUtil.GetParentItemByUrlAsync(context, path);
                RequireParentExists(parent);
                // The created collection only has to exist, so it is disposed as soon as creation
                // returns.
                DavEngineAsync.DisposeSafe(await CreateUtil.CreateCollectionAsync(parent, UrlUtil.GetItemNameByUrl(context, path)));
            }
            finally
            {
                DavEngineAsync.DisposeSafe(parent);
            }

            await context.SetStatusAsync(DavStatus.CREATED);
        }
    }
}
