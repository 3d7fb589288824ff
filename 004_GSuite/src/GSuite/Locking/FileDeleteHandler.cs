using System;
using System.Linq;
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
    /// Deletes the preview file from the Google Drive when the item has no active locks.
    /// </summary>
    class FileDeleteHandler : DriveHandlerBase
    {
        public override bool AppliesTo(IHierarchyItemBase item)
        {
            return item != null;
        }

        public FileDeleteHandler(string driveRootPath, string userId, string fullPath)
            : base(driveRootPath, userId, fullPath)
        {
        }

        /// <summary>
        /// The order is If-header check, existence check, token lookup, then preview delete.
        /// </summary>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItemBase> context, IHierarchyItemBase item)
        {
            // Check if file is locked by another user.                    
            if (!await HeaderUtil.ProcessIfHeadersAsync(ContextConverter.ConvertToDavContext(context), item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }
            EnsureExists(item);

            string documentToken = await FindItemIdAsync(context, item);

            // With no token there is no preview to delete, yet the request still ends with No
            // Content.
            if (!String.IsNullOrEmpty(documentToken))
            {
                // An item that does not implement ILock counts as unlocked, so its preview is
                // deleted.
                ILock iLock = item as ILock;
                bool isItemLocked = false;
                if (iLock != null)
                {
                    // A count above zero means another lock remains, and the shared preview must
                    // stay.
                    isItemLocked = (await iLock.GetActiveLocksAsync()).Count() > 0;
                }

                // Deletes file if this file is not locked after unlock.
                if (!isItemLocked)
                {
                    // Delete a preview file from the Google Drive.
                    Google.Apis.Drive.v3.FilesResource.DeleteRequest deleteRequest = DriveService.Files.Delete(documentToken);
                    // If the delete call throws, the No Content status below is never set.
                    await deleteRequest.ExecuteAsync();
                }
            }

            // Respond with No Content.
            await ResponseStatusExtensions.SetStatusAsync(ContextConverter.ConvertToDavContext(context), DavStatus.NO_CONTENT);
        }
    }
}
