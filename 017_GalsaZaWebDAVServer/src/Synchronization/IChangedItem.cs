using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.Synchronization
{
    /// <summary>
    /// Changed item.
    /// </summary>
    /// <seealso cref="IHierarchyItem" />
    public interface IChangedItem : IHierarchyItem
    {
        /// <summary>
        /// Gets a value indicating the type of change for this item.
        /// </summary>
        Change ChangeType { get; }
    }
}
