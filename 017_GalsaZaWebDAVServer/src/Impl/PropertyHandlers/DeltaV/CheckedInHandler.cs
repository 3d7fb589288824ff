using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    /// <summary>
    /// Reports the version a version-controlled item stands on while it is checked in; checked-out
    /// items get DAV:checked-out instead.
    /// </summary>
    [PropertyHandler("checked-in", "DAV:")]
    class CheckedInHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            //If version history exists for this item, we return DAV:checked-in property for it.
            //DAV:checked-in property is defined on a version-controlled-resource. Both checked-in and checked-out resources are
            //version-controlled-resources.
            //If the resource is currently checked-out, then this property will identify the version that will be the predecessor
            //of the new version that will be created when the resource is checked-in again.
            //If the resource is currently checked-in, then this property identifies the version that was created by the last check-in operation.
            var dav = item as IVersionableItem;
            // Mutually exclusive with CheckedOutHandler on IsCheckedOut, so an item with history
            // gets exactly one of the two properties.
            return (dav != null && dav.VersionHistory != null && !dav.IsCheckedOut);
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IVersionableItem dav = item as IVersionableItem;
            // Relies on AppliesTo having ensured the item is versionable and has a history.
            IVersion checkedInVersion = await dav.VersionHistory.GetCurrentVersionAsync();
            await writer.WriteStartElementAsync(null, "checked-in", nsDav);
            // The current version is written as an href inside the element.
            await WriteItemHrefAsync(writer, context, context.Engine as DavEngineAsync, checkedInVersion);
            await writer.WriteEndElementAsync();
        }
    }
}
