using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Extensibility;


namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that indicates the Update method's availability.
    /// </summary>
    [OptionsHandler("update")]
    class UpdateHandler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            IVersionableItem verItem = item as IVersionableItem;
            // Update is offered only for an item under version control that is currently checked
            // in.
            return verItem != null && verItem.VersionHistory != null && !verItem.IsCheckedOut;
        }
    }
}
