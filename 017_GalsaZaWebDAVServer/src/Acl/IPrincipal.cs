using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Acl;

namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Represents principal.
    /// </summary>
    /// <remakes>
    /// <para> 
    /// The current principal MUST be a principal URL from the DAV:principal-URL property if the current user was authenticated.
    /// </para>
    /// <para>
    /// Clients MAY store principal URLs for a duration exceeding the immediate transaction, and can only assume that they correspond to the current principal for a single transaction.
    /// </para>
    /// <para>
    /// Principal URL’s SHOULD be well-known URLs (see RFC 5785) that point to [RFC3986] absolute URLs.
    /// </para>
    /// <para>[RFC3986] http://tools.ietf.org/html/rfc3986</para>
    /// <para>[RFC5785] http://tools.ietf.org/html/rfc5785</para>
    /// </remakes>
    public interface IPrincipal : IAccessControl, IHierarchyItem
    {
        /// <summary>
        /// Sets group member.
        /// </summary>
        /// <param name="members">Member principals to set.</param>
        Task SetGroupMembersAsync(IList<IPrincipal> members);

        /// <summary>
        /// Gets group member.
        /// </summary>
        /// <returns>Member principals.</returns>
        Task<IEnumerable<IPrincipal>> GetGroupMembersAsync();

        /// <summary>
        /// Check if the item represents the well-known principle: authenticated, unauthenticated, all, group, owner, self
        /// </summary>
        /// <param name="wellknownPrincipal">Principal to check.</param>
        bool IsWellKnownPrincipal(WellKnownPrincipal wellknownPrincipal);

        /// <summary>
        /// This method returns a list of group-membership properties for the principal.
        /// </summary>
        /// <remarks>
        /// <para>Should return non-protected groups this principal belongs to. Needed to speed up 
        /// the calculation of a list of privileges the user has: <see cref="IAclHierarchyItem.GetCurrentUserPrivilegeSetAsync"/>.</para>
        /// <para>Mac Calendar sends PROPFIND request with depth:0 each time it's show calendar info. IAclHierarchyItem.GetCurrentUserPrivilegeSetAsync() 
        /// performs 330 roundtrips per each calendar event  in the scenario when no group-membership is provided.</para> 
        /// </remarks>
        Task<IEnumerable<IPrincipal>> GetGroupMembershipAsync();
    }
}
