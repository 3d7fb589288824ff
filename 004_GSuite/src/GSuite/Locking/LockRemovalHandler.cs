using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.Server.Extensibility;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Class2;
using ObviRia;

namespace GSuite.Locking
{
    /// <summary>
    /// Locks an item and, when a document token is available, responds with OK.
    /// </summary>
    class LockRemovalHandler : GSuiteHandlerBase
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
            if (!await LockHelper.HandleUnlockRequestAsync(ContextConverter.ConvertToDavContext(context), item, DavStatus.PRECONDITION_FAILED))
            {
                // The helper has already written the failure response, so nothing more is sent
                // here.
                return;
            }

            HandleLockRequest(item);

            // The token may come back null or empty; that case takes the plain lock path below.
            string documentToken = await GetOrCreateDocumentTokenAsync(context, item);

            // Only the token path sets OK explicitly; the other overload is left to write its own
            // response.
            if (!string.IsNullOrEmpty(documentToken))
            {
                // Lock file.
                await LockAsync(context, documentToken, null, item, null, false);
                // Set status.
                await ResponseStatusExtensions.SetStatusAsync(ContextConverter.ConvertToDavContext(context), DavStatus.OK);
            }
            else
            {
                // Lock file.
                await LockAsync(context, null, item, false, false);
            }
        }
    }
}
