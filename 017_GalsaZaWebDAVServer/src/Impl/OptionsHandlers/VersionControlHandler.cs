using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Extensibility;


namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that provides information about version control compliance.
    /// </summary>
    [OptionsHandler("version-control")]
    class VersionControlHandler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            // The feature is reported for DeltaV items and for version history resources
            // themselves.
            return (item is IDeltaVItem) || (item is IHistory);
        }
    }
}
