namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Defines whether an Access Control Element grants or denies privileges.
    /// </summary>
    public enum AceType
    {
        /// <summary>
        /// Privileges are granted.
        /// </summary>
        Grant = 0,

        /// <summary>
        /// Privileges are denied.
        /// </summary>
        Deny = 1
    }
}
