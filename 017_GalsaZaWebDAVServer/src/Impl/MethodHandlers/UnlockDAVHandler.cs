/*
 * Handles the UNLOCK method. After If-header processing, it requires an existing lockable item and
 * a Lock-Token header. If the item was checked out automatically, it checks it in first. It then
 * removes the lock and answers 204.
 */
using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Class2;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    [MethodHandler("UNLOCK")]
    internal class UnlockDAVHandler : BaseDavHandler
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            // A null item is accepted here so that the request reaches RequireExists, which then
            // rejects it.
            return item is ILock || item == null;
        }

        /// <inheritdoc />
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            RequireExists(item);
            var itemLock = RequireItemOfType<ILock>(item);

            string value = null;
            context.Request.Headers.TryGetValue("Lock-Token", out value);
            // Without a Lock-Token header there is nothing to unlock, so the request is answered
            // with 400.
            if (value == null)
            {
                throw new DavException("Lock token is absent", DavStatus.BAD_REQUEST);
            }
            // Strips the brackets and scheme, so "<opaquelocktoken:abc>" becomes "abc".
            var token = Class2.DavRequestExtensions.TrimToken(value);

            //If the item was auto checked out - check it in.
            var verItem = item as IVersionableItem;
            // An auto checkout is checked in before the lock is released, so no implicit checkout
            // is left open after unlocking.
            if (verItem != null && verItem.VersionHistory != null && verItem.IsCheckedOut && verItem.IsAutoCheckedOut)
            {
                await verItem.CheckInAsync();
            }

            await itemLock.UnlockAsync(token);
            await context.SetStatusAsync(DavStatus.NO_CONTENT);
        }
    }
}
