using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.MicrosoftExtensions;
using System.Threading.Tasks;
using System.Xml;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.MsExtensions
{
    /// <summary>
    /// Returns "iscollection" property that is typically returned by Microsoft Windows WebDAV servers. We include it for compatibility.
    /// </summary>
    [PropertyHandler("iscollection", "DAV:")]
    internal class IsCollectionHandler : PropertyHandlerBase
    {
        /// <summary>
        /// Indicates wether this handler is applicable to provided <param name="item" />.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            // Applies only to collections that also implement IMsItem, so the value written is
            // always "1".
            return item is IItemCollection && item is IMsItem;
        }

        /// <summary>
        /// Writes custom properties to XmlWriter
        /// </summary>
        /// <param name="writer">XmlWriter to write property to</param>
        /// <param name="item">item to write property value for</param>
        /// <param name="context">Context.</param>
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            await writer.WriteElementStringAsync(null, "iscollection", nsDav, "1");
        }

        /// <summary>
        /// Indicates wether property should be written in allprop call or not
        /// </summary>
        public override bool IncludeInAllProp
        {
            // Included in allprop so clients get it without naming it.
            get { return true; }
        }
    }
}
