/*
 * Moves the source item to the Destination URL. It first rejects a destination equal to the
 * source, checks conditional headers and requires that the source exists. It resolves the
 * destination parent and probes for an item at the destination, which is allowed to be replaced
 * only under the Overwrite header. The source then moves itself, collecting per-item responses in
 * a MultistatusException. Any collected response is rendered as multistatus; otherwise the status
 * is 204 when the destination existed and 201 when it did not.
 */
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    /// <summary>
    /// MOVE method handler. Moves or renames the item to the Destination URL.
    /// </summary>
    [MethodHandler("MOVE")]
    internal class MoveDavHandler : BaseDavHandler
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem srcItem)
        {
            // This is an exact string comparison, and it runs before the If-header check.
            if (context.Request.GetDestination() == context.Request.GetRequestPath())
                throw new DavException("Destination cannot be equal to source", DavStatus.FORBIDDEN);
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, srcItem, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            RequireExists(srcItem);

            string dstPath = context.Request.GetDestination();
            string dstName = UrlUtil.GetItemNameByUrl(context, dstPath);

            IItemCollection dstParent = null;
            // This is assigned only inside the try block. Any exception there propagates, so every
            // path that reaches the final status has set it.
            bool dstExisted;
            var ex = new MultistatusException();
            try
            {
                dstParent = await UrlUtil.GetParentItemByUrlAsync(context, dstPath);
                RequireParentExists(dstParent);
                IHierarchyItem dstItem = null;
                try
                {
                    dstItem = await UrlUtil.GetItemByUrlAsync(context, dstPath);
                    dstExisted = dstItem != null;
                    // An existing destination is replaced only when Overwrite permits it.
                    if (dstExisted)
                        RequireOverwrite(context.Request.GetOverwrite());
                }
                finally
                {
                    // The destination item is needed only to learn whether it exists, so it is
                    // released before the move.
                    DavEngineAsync.DisposeSafe(dstItem);
                }

                await srcItem.MoveToAsync(dstParent, dstName, ex);
            }
            finally
            {
                DavEngineAsync.DisposeSafe(dstParent);
            }

            // Any response collected during the move turns the reply into a multistatus instead of
            // a plain status.
            if (ex.Response.Responses.Length > 0)
                await ex.RenderAsync(context, srcItem, true);
            else
                await context.SetStatusAsync(dstExisted ? DavStatus.NO_CONTENT : DavStatus.CREATED);
        }
    }
}
