using System.Web;
using System.Web.UI;
using GalsaZa.WebDAV.Server.Exceptions;
using GalsaZa.WebDAV.Server.Response;
using GalsaZa.WebDAV.Server.Paging;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Ranges;
using GalsaZa.WebDAV.Server.ChangeLog;
using GalsaZa.WebDAV.Server.ResumableUpload;


namespace GalsaZa.WebDAV.Server.Handler
{
    /// <summary>
    /// Handles UnLock request.
    /// Specification: http://www.webdav.org/specs/rfc4918.html#METHOD_UNLOCK
    /// </summary>
    internal class UnlockDAVHandler : BaseDAVHandler
    {
        /// <summary>
        /// Initializes a new instance of the UnlockDAVHandler class.
        /// </summary>
        public UnlockDAVHandler(Engine engine) : base(engine) { }


        /// <summary>
        /// Processes the WebDAV request.
        /// Specification: http://www.webdav.org/specs/rfc4918.html#METHOD_UNLOCK
        /// </summary>
        /// <param name="rt">WebDAV request.</param>
        /// <param name="rs">WebDAV response.</param>
        /// <param name="item">Hierarchy item to process request by.</param>
        public override void ProcessRequest(Request rt, IResponse rs, IHierarchyItem item)
        {
            //Do not delete.
            base.ProcessRequest(rt, rs, item);

            string ownerLockToken;

            // Any failure reading or parsing the Lock-Token header, including a missing header,
            // becomes 400. This runs before RequireExists, so a bad token on a missing item still
            // gives 400.
            try
            {
                ownerLockToken = request.GuidFromToken(request.Headers["Lock-Token"]);
            }
            catch
            {
                // Bad Request
                throw new DavException(400, "Bad Request");
            }

            RequireExists(item);

            // Items without ILock cannot be unlocked and get 405.
            ILock ilock = item as ILock;
            if (ilock == null)
            {
                throw new DavException(405, "Method Not Allowed");
            }

            //if versioning  item
            IVersionableItem versionableItem = item as IVersionableItem;
            string checkInRequestResult;
            if (versionableItem != null)//Item belongs to subset of resources  http://www.webdav.org/deltav/protocol/rfc3253.html#rfc.section.1.1
            {//versioning serveice
                if (versionableItem.VersionHistory != null)//versioned
                {
                    // Automatic check-in happens only for a versioned, checked-out item with
                    // AutoCheckIn set. It runs before Unlock, so it stays in effect even if Unlock
                    // then fails, and its result string is not used.
                    if (versionableItem.CheckedOut)
                    {
                        if (versionableItem.AutoCheckIn)
                        {
                            versionableItem.CheckIn(out checkInRequestResult);
                        }
                    }
                }
            }

            // The code and description from Unlock become the response status unchanged.
            WebDAVResponse lockResponse = ilock.Unlock(ownerLockToken);
            this.SetStatus(lockResponse.Code, lockResponse.Description);
        }
    }
}
