/*
 * Handles the UPDATE method for checked-in versionable items. It reads a version href from the XML
 * body, resolves it to an IVersion and updates the item to that version. It then writes a
 * multistatus response. If the body also names properties, the response carries their new values;
 * otherwise it carries a bare 200 entry for the item.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Impl.Util;

namespace GalsaZa.WebDAV.Server.Impl.MethodHandlers
{
    [MethodHandler("UPDATE")]
    internal class UpdateDavHandler : BaseDavHandler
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
            var verContrItem = RequireItemOfType<IVersionableItem>(item);
            RequireCheckedIn(verContrItem);

            XDocument requestDocument = await context.Request.GetXmlContentAsync(context.Engine.Logger);

            // Only the first DAV:href under DAV:update/DAV:version is used; any further hrefs are
            // ignored.
            var hrefNode = requestDocument.Descendants(XName.Get("update", nsDav)).Descendants(XName.Get("version", nsDav))
                .Descendants(XName.Get("href", nsDav)).FirstOrDefault();

            if (hrefNode == null)
            {
                throw new DavException("Version element not found", DavStatus.BAD_REQUEST);
            }

            string href = hrefNode.Value;

            IVersion version = null;
            try
            {
                version = await UrlUtil.GetItemByUrlAsync(context, href) as IVersion;
                // The "as" cast gives null both when nothing is found and when the item is not a
                // version; both cases are answered with 404.
                if (version == null)
                {
                    throw new DavException("Corresponding IVersion item is not found.", DavStatus.NOT_FOUND);
                }

                await verContrItem.UpdateToVersionAsync(version);
            }
            finally
            {
                // This runs in a finally block, so the resolved version is released even when the
                // lookup fails or UpdateToVersionAsync throws.
                DavEngineAsync.DisposeSafe(version);
            }
            context.Response.AddHeader("Cache-Control", "no-cache");

            // Property names are read from the same request body; any names given make the
            // response report those properties after the update.
            var setProps = PropertyReader.ReadProps(requestDocument.Root); 


            var msWriter = new Handler.Util.MultistatusResponseWriter(context.Engine, context);
            await msWriter.StartMultiStatusResponseAsync(false);

            // With no requested properties, the single item response only confirms success with
            // status 200.
            if (setProps.Count > 0)
            {
                await msWriter.StartResponseAsync(item.Path);
                await PropertyWriter.WriteProperitesAsync(msWriter, item, new PropertyName[0], setProps, context.Engine, context, false);
                await msWriter.EndResponseAsync();
            }
            else
            {
                await msWriter.AddStatusResponseAsync(new Multistatus.ItemResponse(item.Path, DavStatus.OK, null, null));
            }

            await msWriter.EndMultiStatusResponseAsync();
        }
    }
}
