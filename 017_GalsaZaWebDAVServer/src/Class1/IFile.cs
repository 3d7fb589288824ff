using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Class1
{
    /// <summary>
    /// A file: an item with content.
    /// </summary>
    public interface IFile : IHierarchyItem, IContent
    {
    }
}
