/*
 * Puts an existing versionable item under version control. A missing item gives 404, a
 * non-versionable one 405, and an item that already has a version history is answered OK without
 * change; the resulting status becomes the response status.
 */
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Response;

namespace GalsaZa.WebDAV.Server.Handler
{
    internal class VersionControlDAVHandler: BaseDAVHandler
    {
        public VersionControlDAVHandler(Engine engine) : base(engine) { }

        public override void ProcessRequest(Request rt, IResponse rs, IHierarchyItem item)
        {
            base.ProcessRequest(rt, rs, item);

            RequireExists(item);

            IVersionableItem verItem = item as IVersionableItem;

            if (verItem == null)
            {
                throw new DavException(405, "Method Not Allowed");
            }

            WebDAVResponse response;
            if (verItem.VersionHistory != null)
            {
                response = new OkResponse();
            }
            else
            {
                response = verItem.PutUnderVersionControl(true);
            }
            SetStatus(response.Code, response.Description);
        }
    }
}
