using GalsaZa.WebDAV.Server.Class2;
using GalsaZa.WebDAV.Server.Extensibility;


namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that provides information about Class2 compliance.
    /// </summary>
    [OptionsHandler("2")]
    class Class2Handler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            // Class 2 is advertised only for items that implement locking.
            return item is ILock;
        }
    }
}
