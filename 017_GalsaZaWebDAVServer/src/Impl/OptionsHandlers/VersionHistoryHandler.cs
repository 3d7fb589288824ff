using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Extensibility;


namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that provides information about DeltaV compliance.
    /// </summary>
    [OptionsHandler("version-history")]
    class VersionHistoryHandler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            IVersionableItem verItem = item as IVersionableItem;
            // The feature is reported for history resources and for versionable items that have a
            // version history.
            return (item is IHistory) || (verItem != null && verItem.VersionHistory != null);
        }
    }
}
