using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Impl.PropertyHandlers;
using GalsaZa.WebDAV.Server.Synchronization;
using System.Threading.Tasks;
using System.Xml;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.Synchronization
{
    /// <summary>
    /// Property handler that writes resource id.
    /// </summary>
    [PropertyHandler("resource-id", "DAV:")]
    internal class ResourceIDHandler : PropertyHandlerBase
    {
        /// <summary>
        /// Indicates wether this handler is applicable to provided <param name="item" />.
        /// </summary>
        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IBind;
        }

        /// <summary>
        /// Writes custom properties to XmlWriter
        /// </summary>
        /// <param name="writer">XmlWriter to write property to</param>
        /// <param name="item">item to write property value for</param>
        /// <param name="context">Context.</param>
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            string value = (item as IBind).Id;
            // A null id is written as an empty element, so the property is still present in the
            // response.
            if (value == null)
                value = "";

            await writer.WriteElementStringAsync(null, "resource-id", nsDav, value);
        }
    }
}
