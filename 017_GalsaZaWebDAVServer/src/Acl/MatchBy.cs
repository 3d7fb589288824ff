namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Defines what item property <see cref="IAclHierarchyItem.GetItemsByPropertyAsync"/> method should check for principal.
    /// </summary>
    public enum MatchBy
    {
        /// <summary>
        /// Checks the DAV:group property.
        /// </summary>
        Group = 0,

        /// <summary>
        /// Checks the DAV:owner property.
        /// </summary>
        Owner = 1
    }
}
