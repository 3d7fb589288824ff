/*
 * Writes the caldav schedule-inbox-URL property as a single href to the scheduling principal's
 * inbox.
 */
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.Impl.Util;
using GalsaZa.Server;
namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CalDav
{
    /// <summary>
    /// Represents the "schedule-inbox-URL" property handler.
    /// </summary>
    [PropertyHandler("schedule-inbox-URL", "urn:ietf:params:xml:ns:caldav")]
    class ScheduleInboxUrl : PropertyHandlerBase
    {
	    /// <inheritdoc />
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            ISchedulingPrincipal principal = (ISchedulingPrincipal)item;

            await writer.WriteStartElementAsync(null, PropertyName.SCHEDULE_INBOX_URL.Name, PropertyName.SCHEDULE_INBOX_URL.Namespace);
            // The URL string returned by the principal goes through UrlUtil.WriteHrefAsync. That
            // call uses the request and the engine's UseFullUris setting to shape the final href.
            await UrlUtil.WriteHrefAsync(writer, context.Request, await principal.GetScheduleInboxUrlAsync(), context.Engine.UseFullUris);
            await writer.WriteEndElementAsync();
        }

	    /// <inheritdoc />
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is ISchedulingPrincipal;
        }
    }
}
