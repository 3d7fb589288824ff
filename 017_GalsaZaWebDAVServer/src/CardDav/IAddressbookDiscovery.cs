using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.CardDav
{
    /// <summary>
    /// Support for automatic discovery of addressbook resources.
    /// </summary>
    public interface IAddressbookDiscovery : IAddressbookItem
    {
        /// <summary>
        /// Indicates if addressbook's home set is enabled.
        /// If enabled, a contact list of the user can be found under the addressbook's home set item.
        /// </summary>
        bool AddressbookHomeSetEnabled
        {
            // Only a getter is declared, so whether the home set is enabled is decided by the
            // implementation, not through this interface.
            get;
        }

        /// <summary>
        /// The href of the addressbook collections owned by the given principal.
        /// </summary>
        /// <returns>A collection of the items.</returns>
        Task<IEnumerable<IItemCollection>> GetAddressbookHomeSetAsync();
    }
}
