/*
 * Handles a WebDAV unlock request for content items. It checks the If headers, requires a
 * Lock-Token header, finds the Drive file ID, and reads a revision ID from the request's XML body
 * to compare with the last revision Drive lists. If they match, or if DownloadExportAsync reports
 * changes, UnlockAsync releases the token and answers No Content. Once no active locks remain, it
 * also deletes the Drive file.
 */
using GSuite.Locking;
using GalsaZa.GSuite.Server;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Class2;
using GalsaZa.WebDAV.Server.Impl.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace DriveWebDav
{
    class DriveLockHandler : DriveHandlerBase
    {
        public DriveLockHandler(string mountPath, string driveEmail, string galsazaId)
            : base(mountPath, driveEmail, galsazaId)
        {
        }

        /// <summary>
        /// Accepts only items that implement IContent, so the later cast to IContent gives a
        /// non-null value for items accepted here.
        /// </summary>
        public override bool AppliesTo(IHierarchyItemBase item)
        {
            return item is IContent;
        }

        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItemBase> context, IHierarchyItemBase item)
        {
            // When a conditional header fails, the helper is given PRECONDITION_FAILED and the
            // request stops before any lock is touched.
            if (!await HeaderUtil.ProcessIfHeadersAsync(ContextConverter.ConvertToDavContext(context), item, DavStatus.PRECONDITION_FAILED))
            {
                return;
            }
            EnsureExists(item);

            string lockToken = null;
            // TryGetValue leaves lockToken null when the header is missing, and that case becomes
            // 400 Bad Request.
            context.Request.Headers.TryGetValue("Lock-Token", out lockToken);
            if (lockToken == null)
            {
                throw new DavException("Lock token is absent", DavStatus.BAD_REQUEST);
            }


            IContent content = item as IContent;

            string token = GalsaZa.WebDAV.Server.Class2.DavRequestExtensions.TrimToken(lockToken);
            // Get file ID.
            string fileId = (await FindItemIdAsync(context, item));

            // A null or empty file ID skips unlocking, and this method then sets no status.
            if (!string.IsNullOrEmpty(fileId))
            {
                string newRevisionId = null;


                var xDoc = await context.Request.GetXmlContentAsync(context.Engine.Logger);
                // Takes the first matching element anywhere under the root. If the element is
                // absent, newRevisionId stays null and the item is treated as not at head.
                newRevisionId = xDoc.Root.Descendants(XName.Get("grevisionid", "https://www.galsaza.com/geditschema/")).FirstOrDefault()?.Value;


                // Example: Drive lists revisions A, B, C; a client sending C is at head and
                // unlocks at once, while one sending B takes the export path. An empty revision
                // list also counts as not at head.
                bool isHeadRevision = newRevisionId != null && (await DriveService.Revisions.List(fileId).ExecuteAsync()).Revisions.LastOrDefault()?.Id == newRevisionId;

                // When the client's revision is not the head, the lock is released only if
                // DownloadExportAsync reports changes; otherwise no status is set here.
                if (!isHeadRevision)
                {
                    bool hasChanges = await DownloadExportAsync(content, fileId);
                    if (hasChanges)
                    {
                        await UnlockAsync(context, item, fileId, token);
                    }

                }
                else
                {
                    await UnlockAsync(context, item, fileId, token);
                }
            }

        }

        /// <summary>
        /// Unlocks a client lock.
        /// </summary>
        /// <param name="context">Server context.</param>
        /// <param name="item">Hierarchy item to unlock.</param>
        /// <param name="fileId">Drive file to remove when no locks remain.</param>
        /// <param name="lockToken">Lock token to release.</param>
        private async Task UnlockAsync(ContextAsync<IHierarchyItemBase> context, IHierarchyItemBase item, string fileId, string lockToken)
        {
            // Items without ILock still get No Content, so the client sees the unlock succeed.
            if (item is ILock item_lock)
            {
                await item_lock.UnlockAsync(lockToken);
                await ResponseStatusExtensions.SetStatusAsync(ContextConverter.ConvertToDavContext(context), DavStatus.NO_CONTENT);

                // Automatically remove backups.
                var locks = await item_lock.GetActiveLocksAsync();
                if (locks.Count() == 0)
                {
                    var request = DriveService.Files.Delete(fileId);
                    await request.ExecuteAsync();
                }
            }
            else
            {
                await ResponseStatusExtensions.SetStatusAsync(ContextConverter.ConvertToDavContext(context), DavStatus.NO_CONTENT);
            }
        }
    }
}
