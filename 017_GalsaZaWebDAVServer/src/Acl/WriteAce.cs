using System.Collections.Generic;
using GalsaZa.WebDAV.Server.Acl;

namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// WriteAce represents the Access Control Element (ACE) of the Access Control List (ACL) for the item. 
    /// </summary>
    /// <element name="dav:ace">
    /// <code>
    /// &lt;!ELEMENT ace ((principal | invert), (grant|deny)?, protected?, inherited?)&gt; <br />
    /// </code>
    /// </element>
    public class WriteAce
    {
        /// <summary>
        /// Gets or sets a security principal to which this ACE applies. 
        /// </summary>
        public IPrincipal Principal { get; set; }

        /// <summary>
        /// Gets or sets a list of privileges to grant.
        /// </summary>
        public IList<Privilege> GrantPrivileges { get { return grantPrivileges; } set { grantPrivileges = value; } }
        /// <summary>
        /// Unlike ReadAce, both lists can be replaced, and nothing here prevents setting them to
        /// null.
        /// </summary>
        private IList<Privilege> denyPrivileges = new List<Privilege>();

        /// <summary>
        /// Gets or sets a list of privileges to deny.
        /// </summary>
        public IList<Privilege> DenyPrivileges
        {
            get { return denyPrivileges; }
            set { denyPrivileges = value; }
        }
        private IList<Privilege> grantPrivileges = new List<Privilege>();
    }
}
