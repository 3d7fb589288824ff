using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Class1;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.MicrosoftExtensions;
using System.Threading.Tasks;
using System.Xml;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.MsExtensions
{
    /// <summary>
    /// Special Microsoft Windows-specific property returned together with getlastmodified property on PROPFIND response.
    /// </summary>
    [PropertyHandler("isFolder", "DAV:")]
    internal class IsFolderHandler : PropertyHandlerBase
    {
        /// <summary>
        /// Indicates wether this handler is applicable to provided <param name="item" />.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            // Applies only to folders that also implement IMsItem, so the value written is always
            // "t".
            return item is IFolder && item is IMsItem;
        }

        /// <summary>
        /// Writes custom properties to XmlWriter
        /// </summary>
        /// <param name="writer">XmlWriter to write property to</param>
        /// <param name="item">item to write property value for</param>
        /// <param name="context">Context.</param>
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            await writer.WriteElementStringAsync(null, "isFolder", nsDav, "t");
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
