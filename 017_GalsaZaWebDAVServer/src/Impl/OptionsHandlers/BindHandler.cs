using GalsaZa.WebDAV.Server.Extensibility;
using GalsaZa.WebDAV.Server.Synchronization;


namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that provides information about the addition/removal of multiple bindings between resources.
    /// </summary>
    [OptionsHandler("bind")]
    class BindHandler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            // The bind feature is advertised only for items implementing IBind.
            return item is IBind;
        }
    }
}
