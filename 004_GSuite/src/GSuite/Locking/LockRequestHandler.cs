using System;
using System.Linq;
using System.Threading.Tasks;

using Google.Apis.Drive.v3.Data;

using GalsaZa.GSuite.Server;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Class2;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GSuite.Locking
{
    internal class LockRequestHandler : DriveHandlerBase
    {
        /// <summary>
        /// Creates new instance of this class.
        /// </summary>
        /// <param name="googleAppJsonPath">Path to google.json file.</param>
        /// <param name="googleUserEmail">User email user for impersonation.</param>
        /// <param name="googleRootFolderId">Google root folder Id. This items acts as webDAV root and is where all webDAV content is stored in Google Drive. Use root folder Id of the root folder.</param>
        public LockRequestHandler(string googleAppJsonPath, string googleUserEmail, string googleRootFolderId)
            : base(googleAppJsonPath, googleUserEmail, googleRootFolderId)
        {
        }

        /// <summary>
        /// Determines whether handler applies to specified item.
        /// </summary>
        /// <param name="item">IHierarchyItem to determine.</param>
        /// <returns>True if this handler applies, false otherwise.</returns>
        public override bool AppliesTo(IHierarchyItemBase item)
        {
            return item is IContent;
        }

        /// <summary>
        /// Locks and updates resource.
        /// </summary>
        /// <param name="context">WebDAV request context.</param>
        /// <param name="item">WebDAV resource to process.</param>
        public override async Task ProcessRequestAsync(ContextAsync<IHierarchyItemBase> context, IHierarchyItemBase item)
        {
            // Stops on a failed If or lock precondition; the validation answers with 412
            // Precondition Failed.
            if (!(await HeaderUtil.ProcessIfHeadersAsync(ContextConverter.ConvertToDavContext(context), item, DavStatus.PRECONDITION_FAILED)))
                return;

            // Must run before any DriveService use below.
            EnsureExists(item);

            IContent resource = item as IContent;

            // Stays null when the resource does not support locking; both update paths then run
            // without a lock.
            LockResult lockResult = null;

            if (resource is ILock)
            {
                ILock resourceLock = resource as ILock;
                // Check if resource already has shared locks.
                if ((await resourceLock.GetActiveLocksAsync()).Any(lockInfo => lockInfo.Level == LockLevel.Shared))
                    throw new LockedException();

                // Lock resource.
                LockResult lr = await resourceLock.LockAsync(LockLevel.Exclusive, false, GetTimeout(context.Request), "test");
                lockResult = lr;
            }

            string fileId = await FindItemIdAsync(context, item);

            string revisionId = null;
            if (!string.IsNullOrEmpty(fileId))
            {
                RevisionList rvl = await DriveService.Revisions.List(fileId).ExecuteAsync();
                // The last listed revision is taken as the latest; it is null when the list is
                // empty.
                revisionId = rvl.Revisions.LastOrDefault()?.Id;

                // The revision id read before the update is passed along and reused below, so
                // revision properties refer to the revision seen at lock time.
                await WritePropertiesAsync(context, fileId, revisionId, item, lockResult, true);

                // After file got successfully modified - update revisions properties.
                await SubscribeToChangesAsync(context, item, fileId, revisionId);

                // Finally return successful HTTP response to WebDAV client.
                await ResponseStatusExtensions.SetStatusAsync(ContextConverter.ConvertToDavContext(context), DavStatus.OK);
            }
            else
            {
                // No file id means the document is not stored yet, so it is created instead of
                // updated and no revision lookup happens.
                await UploadContentAsync(context, lockResult, item, true, true);
            }
        }

        /// <summary>
        /// If Timeout header is specified on the request parses its value and returns as TimeSpan.
        /// </summary>
        /// <param name="request">WebDAV request.</param>
        /// <returns>Timeout infinite string value is converted to max TimeSpan value.</returns>
        /// <exception cref="DavException">DavStatus.BAD_REQUEST contains invalid Timeout value.</exception>
        private TimeSpan? GetTimeout(RequestAsync request)
        {
            string timeout = null;

            request.Headers.TryGetValue("Timeout", out timeout);

            // A missing Timeout header gives null, leaving the lock duration to the lock
            // implementation.
            if (string.IsNullOrEmpty(timeout))
            {
                return null;
            }

            // Multiple, comma-delimited TimeType values may be listed as acceptable.
            string[] arrTimeType = timeout.ToLower().Split(',');
            foreach (string timeType in arrTimeType)
            {
                if (timeType.Contains("second-"))
                {
                    string[] arrSecond = timeType.Split('-');
                    timeout = arrSecond[1].Trim();
                    // Only the first recognised entry counts; "Second-60, Infinite" yields 60
                    // seconds. A non-numeric value after "second-" makes Convert.ToInt64 throw a
                    // FormatException, not a DavException.
                    return TimeSpan.FromSeconds(Convert.ToInt64(timeout));
                }
                if (timeType.Contains("infinite"))
                {
                    return TimeSpan.MaxValue;
                }
            }

            // Reached only when no entry names seconds or infinite, including an all-unrecognised
            // list.
            throw new DavException("Invalid TimeOut value.", DavStatus.BAD_REQUEST);
        }
    }
}
