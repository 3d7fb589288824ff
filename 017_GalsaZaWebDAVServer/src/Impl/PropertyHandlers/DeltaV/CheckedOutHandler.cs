using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    /// <summary>
    /// Reports the version a checked-out item was formed from.
    /// </summary>
    [PropertyHandler("checked-out", "DAV:")]
    class CheckedOutHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            //If version history exists for this item, we return DAV:checked-out property for it.
            //DAV:checked-out property is only defined on VCRs.
            //If the DAV:checked-out element is present, then the resource has been checked out.  The URL of the
            //immutable version from which this version-controlled resource was
            //formed is contained inside the DAV:checked-out element.
            var dav = item as IVersionableItem;
            // Only one of checked-in and checked-out applies to a given item.
            return (dav != null && dav.VersionHistory != null && dav.IsCheckedOut);
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IVersionableItem dav = item as IVersionableItem;
            // The current version of the history is the one the checkout started from.
            IVersion checkedInVersion = await dav.VersionHistory.GetCurrentVersionAsync();
            await writer.WriteStartElementAsync(null, "checked-out", nsDav);
            // The href points to that version, not to the item itself.
            await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, checkedInVersion);
            await writer.WriteEndElementAsync();
        }
    }
}
