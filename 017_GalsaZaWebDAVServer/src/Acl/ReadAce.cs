using System.Collections.Generic;
using System.Linq;

namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// ReadAce represents the Access Control Element (ACE) of the Access Control List (ACL) for the item. 
    /// </summary>
    /// <remarks>
    /// <para>A single ACE corresponds to a set of privileges granted or denied to single principal.</para>
    /// </remarks>
    public class ReadAce
    {
        /// <summary>
        /// Gets or sets a security principal to which this ACE applies. 
        /// </summary>
        public IPrincipal Principal { get; set; }

        /// <summary>
        /// Privileges granted to the principal specified in <see cref="Principal"/> property.
        /// </summary>
        public List<Privilege> GrantPrivileges { get { return grantPrivileges; } }
        /// <summary>
        /// Both lists are created once and exposed without setters; callers fill them in place.
        /// </summary>
        private readonly List<Privilege> denyPrivileges = new List<Privilege>();

        /// <summary>
        /// Privileges denied to the principal specified in <see cref="Principal"/> property.
        /// </summary>
        public List<Privilege> DenyPrivileges
        {
            get { return denyPrivileges; }
        }
        private readonly List<Privilege> grantPrivileges = new List<Privilege>();

        /// <summary>
        /// Gets or sets a value indicating whether the ACE is protected (can't be deleted or modified).
        /// </summary>
        public bool IsProtected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the ACE is inverted.
        /// </summary>
        public bool IsInvert { get; set; }

        /// <summary>
        /// Gets or sets an item this ACE is inherited from.
        /// </summary>
        public IAclHierarchyItem InheritedFrom { get; set; }
    }
}
