using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Extensibility;


namespace GalsaZa.WebDAV.Server.Impl.OptionsHandlers
{
    /// <summary>
    /// Represents a handler for the <b>OPTIONS</b> option that provides information about access control.
    /// </summary>
    [OptionsHandler("access-control")]
    class AccessControlHandler : IOptionsHandler
    {
        /// <summary>
        /// Checks whether the handler applies to given item.
        /// </summary>
        /// <returns>Returns <strong>true</strong> if a handler applies to given item.</returns>
        public bool AppliesTo(IHierarchyItem item)
        {
            // The access-control feature is advertised only for items implementing IAccessControl.
            return item is IAccessControl;
        }
    }
}
