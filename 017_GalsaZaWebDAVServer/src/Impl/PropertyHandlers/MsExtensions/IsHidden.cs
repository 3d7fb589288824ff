using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.WebDAV.Server.MicrosoftExtensions;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.MsExtensions
{
    /// <summary>
    /// Special Microsoft Windows-specific property.
    /// </summary>
    [PropertyHandler("ishidden", "DAV:")]
    internal class IsHidden : PropertyHandlerBase
    {
        /// <summary>
        /// Indicates wether this handler is applicable to provided <param name="item" />.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            // Reported for all IMsItem items, both files and collections.
            return item is IMsItem;
        }

        /// <summary>
        /// Writes custom properties to XmlWriter
        /// </summary>
        /// <param name="writer">XmlWriter to write property to</param>
        /// <param name="item">item to write property value for</param>
        /// <param name="context">Context.</param>
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IMsItem msItem = item as IMsItem;
            // Only the Hidden flag is tested; all other attribute bits are ignored.
            bool ishidden = ((await msItem.GetFileAttributesAsync()) & FileAttributes.Hidden) == FileAttributes.Hidden;
            await writer.WriteElementStringAsync(null, "ishidden", nsDav, ishidden ? "1" : "0");
        }

        /// <summary>
        /// Indicates wether property should be written in allprop call or not
        /// </summary>
        public override bool IncludeInAllProp
        {
            get { return true; }
        }
    }
}
