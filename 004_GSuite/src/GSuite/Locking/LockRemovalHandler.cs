using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.Server.Extensibility;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Class2;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.GSuite.Server;

namespace GSuite.Locking
{
    /// <summary>
    /// Answers a read-only Google Drive preview of the item, uploading the item when Drive has no copy yet.
    /// </summary>
    class LockRemovalHandler : DriveHandlerBase
    {
        public override bool AppliesTo(IHierarchyItemBase item)
        {
            return item != null;
        }

        public LockRemovalHandler(string driveRootPath, string userId, string fullPath)
            : base(driveRootPath, userId, fullPath)
        {
        }

        /// <summary>
        /// The unlock check runs first, so a failed check returns before any lock or token work
        /// starts.
        /// </summary>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItemBase> context, IHierarchyItemBase item)
        {
            // Check if file is locked by another user.                    
            if (!await HeaderUtil.ProcessIfHeadersAsync(ContextConverter.ConvertToDavContext(context), item, DavStatus.PRECONDITION_FAILED))
            {
                // The helper has already written the failure response, so nothing more is sent
                // here.
                return;
            }

            EnsureExists(item);

            // The token may come back null or empty; that case takes the upload path below.
            string documentToken = await FindItemIdAsync(context, item);

            // Only the token path sets OK explicitly; the upload is left to write its own
            // response.
            if (!string.IsNullOrEmpty(documentToken))
            {
                // Write preview properties.
                await WritePropertiesAsync(context, documentToken, null, item, null, false);
                // Set status.
                await ResponseStatusExtensions.SetStatusAsync(ContextConverter.ConvertToDavContext(context), DavStatus.OK);
            }
            else
            {
                // Upload file for preview.
                await UploadContentAsync(context, null, item, false, false);
            }
        }
    }
}
