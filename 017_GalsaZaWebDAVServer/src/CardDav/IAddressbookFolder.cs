using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.CardDav
{
    /// <summary>
    /// Folder that contains a set of vCards that represents an addressbook.
    /// </summary>
    public interface IAddressbookFolder : IAddressbookItem, Class1.IFolder, IAddressbookReport
    {
        /// <summary>
        /// Text that describes the addressbook folder in a form capable of being
        /// displayed in a user interface, e.g. "Jean's Rubber Duck Collection".
        /// </summary>
        string AddressbookDescription
        {
            // Only a getter is declared, so this interface gives no way to change the description.
            get;
        }
    }
}
