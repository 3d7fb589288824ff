/*
 * Returns the full body of a card file as the CardDAV address-data property. The whole body is
 * read into memory and decoded with the engine's ContentEncoding. AppliesTo accepts only card
 * files, so the cast in WriteAsync holds only for items that AppliesTo passed.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CardDav
{
    [PropertyHandler("address-data", "urn:ietf:params:xml:ns:carddav")]
    class AddressData : PropertyHandlerBase
    {
        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IContent content = (IContent)item;
            string data;
            using (MemoryStream stream = new MemoryStream())
            {
                // The whole content is buffered before decoding, from offset 0 for ContentLength
                // bytes. A 2 KB vCard becomes one 2 KB array and then one string.
                await content.ReadAsync(stream, 0, content.ContentLength);
                // The engine-wide ContentEncoding sets how those bytes turn into the text placed
                // inside the element.
                data = context.Engine.ContentEncoding.GetString(stream.ToArray());
            }
            
            await writer.WriteElementStringAsync(null, PropertyName.ADDRESS_DATA.Name, PropertyName.ADDRESS_DATA.Namespace, data);
        }

        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is GalsaZa.WebDAV.Server.CardDav.ICardFile;
        }
    }
}
