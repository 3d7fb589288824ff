/*
 * Handles the UNCHECKOUT method for versionable items. Once the If headers pass, it requires an
 * existing item that is under version control and checked out. It then cancels the checkout,
 * answers 200 and marks the response non-cacheable.
 */
using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    [MethodHandler("UNCHECKOUT")]
    internal class UncheckoutDavHandler : BaseDavHandler
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IVersionableItem;
        }

        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            // If this returns false, the handler stops without touching the item.
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            RequireExists(item);
            var verItem = RequireItemOfType<IVersionableItem>(item);
            // These checks come before UnCheckOutAsync, so a failing item is rejected without any
            // change being made to it.
            RequireUnderVersionControl(verItem);
            RequireCheckedOut(verItem);

            //Reject the checked-out resource.
            await verItem.UnCheckOutAsync();
            await context.SetStatusAsync(DavStatus.OK);

            //Mark the resource as being non-cachable.
            context.Response.AddHeader("Cache-Control", "no-cache");
        }
    }
}
