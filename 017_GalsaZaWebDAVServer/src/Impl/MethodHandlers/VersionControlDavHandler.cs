/*
 * Handles the VERSION-CONTROL method. Once the If headers pass, it puts an existing versionable
 * item under version control, checked out, and answers 200.
 */
using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    [MethodHandler("VERSION-CONTROL")]
    internal class VersionControlDavHandler : BaseDavHandler
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IVersionableItem;
        }

        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item)
        {
            if (!await HeaderUtil.ProcessIfHeadersAsync(context, item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }

            RequireExists(item);
            var verItem = RequireItemOfType<IVersionableItem>(item);
            // The item is left checked out after versioning starts.
            var checkOutOnCreate = true;
            
            // An item that already has a version history is left unchanged, yet it still gets a
            // 200 answer.
            if (verItem.VersionHistory == null)
            {
                await verItem.PutUnderVersionControlAsync(checkOutOnCreate);
            }

            await context.SetStatusAsync(DavStatus.OK);
        }
    }
}
