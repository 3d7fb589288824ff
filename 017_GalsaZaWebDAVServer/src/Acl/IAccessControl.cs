namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Marks an item that supports access control (ACL).
    /// </summary>
    public interface IAccessControl : IHierarchyItem
    {
    }
}
