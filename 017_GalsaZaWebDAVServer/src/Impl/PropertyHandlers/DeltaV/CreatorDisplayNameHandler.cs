/*
 * Reads and writes DAV:creator-displayname on DeltaV items. IsReadonly returns false, so clients
 * can change the value, and UpdateAsync stores the text of the submitted element.
 */
using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    [PropertyHandler("creator-displayname", "DAV:")]
    class CreatorDisplayNameHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return (item is IDeltaVItem);
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IDeltaVItem deltaVItem = item as IDeltaVItem;
            string creatorDisplayName = await deltaVItem.GetCreatorDisplayNameAsync();
            // A null creator name writes an empty element instead of leaving the property out.
            await writer.WriteElementStringAsync(null, "creator-displayname", nsDav, creatorDisplayName);
        }

        public override bool IsReadonly { get { return false; } }

        public override async Task UpdateAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, System.Xml.Linq.XElement value)
        {
            IDeltaVItem deltaVItem = item as IDeltaVItem;
            // Only the text content of the submitted element is stored; child elements add only
            // their text. An empty element sets an empty name.
            await deltaVItem.SetCreatorDisplayNameAsync(value.Value);
        }
    }
}
