using GalsaZa.WebDAV.Server.CardDav;
using GalsaZa.WebDAV.Server.Extensibility;


namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that provides information about if a CalDAV or CardDAV service is available to the user for accessing a addressbook resource.
    /// </summary>
    [OptionsHandler("addressbook")]
    class AddressbookHandler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            // The addressbook feature is advertised only for items implementing IAddressbookItem.
            return item is IAddressbookItem;
        }
    }
}
