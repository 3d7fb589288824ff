/*
 * Reads and writes DAV:comment on DeltaV items. IsReadonly returns false, so property updates are
 * allowed, and UpdateAsync stores the submitted element's text.
 */
using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.DeltaV;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.DeltaV
{
    [PropertyHandler("comment", "DAV:")]
    class CommentHandler : PropertyHandlerBase
    {
        public override bool AppliesTo(IHierarchyItem item)
        {
            return (item is IDeltaVItem);
        }

        public override async Task WriteAsync(System.Xml.XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IDeltaVItem deltaVItem = item as IDeltaVItem;
            string comment = await deltaVItem.GetCommentAsync();
            // A null comment writes an empty element instead of leaving the property out.
            await writer.WriteElementStringAsync(null, "comment", nsDav, comment);
        }

        public override bool IsReadonly { get { return false; } }

        public override async Task UpdateAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item, System.Xml.Linq.XElement value)
        {
            IDeltaVItem deltaVItem = item as IDeltaVItem;
            // value.Value joins all descendant text, so nested markup in the request is flattened
            // to plain text. An empty element sets an empty comment.
            await deltaVItem.SetCommentAsync(value.Value);
        }
    }
}
