using GalsaZa.WebDAV.Server.Response;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Handler
{
    /// <summary>
    /// <code>UNCHECKOUT</code> DAV method handler.
    /// </summary>
    internal class UncheckoutDAVHandler : BaseDAVHandler
    {
        /// <summary>
        /// Creates WebDAV Request handler.
        /// </summary>
        /// <param name="engine">Engine that owns this handler.</param>
        public UncheckoutDAVHandler(Engine engine)
            : base(engine)
        {
        }

        /// <summary>
        /// Processes DAV:unckeckout request.
        /// </summary>
        /// <param name="rt">Request.</param>
        /// <param name="rs">Response.</param>
        /// <param name="item">Item for which to process request.</param>
        public override void ProcessRequest(Request rt, IResponse rs, IHierarchyItem item)
        {
            base.ProcessRequest(rt, rs, item);
            RequireExists(item);
            IVersionableItem verContrItem = item as IVersionableItem;
            // Items not under version control get 409, the same status as a resource that is not
            // checked out.
            if (verContrItem == null || verContrItem.VersionHistory == null)
            {
                throw new DavException((int)HttpStatusCode.Conflict, "Conflict");
            }

            WebDAVResponse res;
            // Perform UNCHECKOUT as per RFC3253
            if (verContrItem.CheckedOut)
            {
                res = verContrItem.UnCheckOut();
            }
            else
            {
                // Uncheckout requires a checked-out item; otherwise 409 is returned with a
                // DAV:must-be-checked-out error body.
                res = new ConflictResponse();
                WriteErrors(response, engine.FilterStreamOutput, "DAV:must-be-checked-out");
            }

            // A multistatus result returns here, so neither a status nor the no-cache header is
            // set.
            MultistatusResponse ms = res as MultistatusResponse;
            if (ms != null)
            {
                return;
            }

            SetStatus(res.Code, res.Description);
            if (res.IsSuccess)
            {
                //fix IE fail
                AddHeader("Cache-Control", "no-cache");
            }
        }
    }
}
