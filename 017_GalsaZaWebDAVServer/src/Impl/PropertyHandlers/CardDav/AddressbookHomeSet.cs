/*
 * Writes the CardDAV addressbook-home-set property as one element holding an href for each
 * collection that the item's discovery call returns. AppliesTo needs both the discovery interface
 * and its enabled flag. An item that implements the interface but turns the flag off gets no
 * property.
 */
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.CardDav;
using GalsaZa.WebDAV.Server.Impl.Util;
using System.Threading.Tasks;
using System.Xml;

namespace GalsaZa.WebDAV.Server.Impl.PropertyHandlers.CardDav
{
    /// <summary>
    /// Provides info, where to look for addressbooks.
    /// </summary>
    [PropertyHandler("addressbook-home-set", "urn:ietf:params:xml:ns:carddav")]
    class AddressbookHomeSet : PropertyHandlerBase
    {

        public override async Task WriteAsync(XmlWriter writer, IHierarchyItem item, ContextAsync<IHierarchyItem> context)
        {
            IAddressbookDiscovery discovery = (IAddressbookDiscovery)item;

            await writer.WriteStartElementAsync(null, PropertyName.ADDRESSBOOK_HOME_SET.Name, PropertyName.ADDRESSBOOK_HOME_SET.Namespace);
            // UrlUtil receives each collection's Path together with the request and the engine's
            // UseFullUris flag, and those decide the form of the href. An empty home set still
            // writes the enclosing element, with no hrefs.
            foreach (IItemCollection collection in await discovery.GetAddressbookHomeSetAsync())
            {
                await UrlUtil.WriteHrefAsync(writer, context.Request, collection.Path, context.Engine.UseFullUris);
            }
            await writer.WriteEndElementAsync();

        }

        public override bool AppliesTo(IHierarchyItem item)
        {
            return item is IAddressbookDiscovery discovery && discovery.AddressbookHomeSetEnabled;
        }
    }
}
