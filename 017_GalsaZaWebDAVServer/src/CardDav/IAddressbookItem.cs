using GalsaZa.WebDAV.Server.Class1;

namespace GalsaZa.WebDAV.Server.CardDav
{
    /// <summary>
    /// Marks an item that supports CardDAV.
    /// </summary>
    public interface IAddressbookItem : IHierarchyItem
    {
    }

    /// <summary>
    /// A business card (vCard) file.
    /// </summary>
    public interface ICardFile : IFile
    {
    }
}
