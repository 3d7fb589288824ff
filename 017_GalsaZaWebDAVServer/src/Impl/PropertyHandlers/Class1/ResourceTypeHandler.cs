/*
 * Builds DAV:resourcetype for every item. A plain file gets an empty element; other items get a
 * list of marker children. A collection always gets DAV:collection. It may also get calendar,
 * sharing, schedule inbox or outbox, and addressbook markers, each tested on its own so one folder
 * can carry several. Items that are not collections take at most one further branch: version
 * history first, then principal. The property is marked for allprop.
 */
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.CardDav;
using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Acl;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Class1
{
    /// <summary>
    /// This is a mandatory protected property.    
    /// </summary>
    /// <remarks>
    /// Specifies the nature of the resource.
    /// <p style="background-color:Lavender; border-style:solid; border-width:thin;">
    /// <a href="http://www.webdav.org/specs/rfc2518.html#PROPERTY_resourcetype">http://www.webdav.org/specs/rfc2518.html#PROPERTY_resourcetype</a>
    /// </p>
    /// </remarks>
    [PropertyHandler("resourcetype", "DAV:")]
    class ResourceTypeHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return true;
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {            
            await writer.WriteStartElementAsync(null, "resourcetype", nsDav);            
            // The collection test runs first. An item that is both a collection and a history or
            // principal is reported only as a collection.
            if (item is IItemCollection)
            {
                await writer.WriteElementStringAsync(null, "collection", nsDav, string.Empty);
                if (item is ICalendarFolder)
                {
                    await writer.WriteElementStringAsync(null, "calendar", nsCalDav, string.Empty);
                }
                if(item is IAppleCalendar)
                {
                    // The sharing state is fetched on every write.
                    CalendarSharedBy sharedBy = await(item as IAppleCalendar).GetSharedByAsync();
                    // SharedByOwner writes shared-owner and Shared writes shared. Any other value
                    // adds no sharing marker.
                    if (sharedBy == CalendarSharedBy.SharedByOwner)
                        await writer.WriteElementStringAsync(null, "shared-owner", nsCalDav, string.Empty);
                    else if (sharedBy == CalendarSharedBy.Shared)
                        await writer.WriteElementStringAsync(null, "shared", nsCalDav, string.Empty);
                }

                // The outbox and inbox checks are separate ifs, so a folder that implements both
                // gets both markers.
                if (item is IScheduleOutboxFolder)
                {
                    await writer.WriteElementStringAsync(null, "schedule-outbox", nsCalDav, string.Empty);
                }
                if (item is IScheduleInboxFolder)
                {
                    await writer.WriteElementStringAsync(null, "schedule-inbox", nsCalDav, string.Empty);
                }
                // The addressbook marker goes in the CardDAV namespace, while the calendar markers
                // above use the CalDAV namespace.
                if(item is IAddressbookFolder)
                {
                    await writer.WriteElementStringAsync(null, "addressbook", nsCardDav, string.Empty);
                }
            }
            else if (item is IHistory)
            {
                await writer.WriteElementStringAsync(null, "version-history", nsDav, string.Empty);
            }
            else if (item is IPrincipal)
            {
                await writer.WriteElementStringAsync(null, "principal", nsDav, string.Empty);
            }
            // Every branch reaches this close, so a plain file yields an empty resourcetype
            // element.
            await writer.WriteEndElementAsync();
        }

        public override bool IncludeInAllProp
        {
            get { return true; }
        }
    }
}
