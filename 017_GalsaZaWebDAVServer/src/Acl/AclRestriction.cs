using System.Collections.Generic;

namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Describes restrictions for the Access Control List.
    /// </summary>
    public class AclRestriction
    {
        /// <summary>
        /// The Access Control List for the item may only grant privileges.
        /// </summary>
        /// <remarks>
        /// <para>This means that, in terms of the <see cref="MethodHandlers.SetAclDavHandler"/> method behaviour, ACEs with a specific principal
        /// are not protected and may not contain any deny grants. </para>
        /// </remarks>
        public bool GrantOnly { get; set; }

        /// <summary>
        /// 	Specifies that inverted deny grant may not be included in the access control list.
        /// </summary>
        public bool NoInvert { get; set; }

        /// <summary>
        /// A set of required principals for an ACE that is not protected.
        /// </summary>
        public IList<IPrincipal> RequiredPrincipals { get { return requiredPrincipals;  }}
        /// <summary>
        /// The list is created once and cannot be replaced; callers add principals to it in place.
        /// </summary>
        readonly IList<IPrincipal> requiredPrincipals = new List<IPrincipal>();
    }
}
