using GalsaZa.WebDAV.Server.DeltaV;
using GalsaZa.WebDAV.Server.Extensibility;


namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that provides information about DeltaV compliance.
    /// </summary>
    [OptionsHandler("checkout-in-place")]
    class CheckoutInPlaceHandler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            // An item counts only when it is versionable and already under version control,
            // meaning it has a non-null history.
            IVersionableItem verItem = item as IVersionableItem;
            return verItem != null && verItem.VersionHistory != null;
        }
    }
}
