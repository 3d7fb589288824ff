using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.Server.Extensibility;
using GalsaZa.WebDAV.Server.Acl;
using GalsaZa.WebDAV.Server.Impl;

namespace GalsaZa.WebDAV.Server.Acl
{
    /// <summary>
    /// Represents a resource with the enabled Access Control List (ACL) capabilities.
    /// </summary>
    public interface IAclHierarchyItem : ICurrentUserPrincipal, IAccessControl, IHierarchyItem
    {
        /// <summary>
        /// Sets an owner of the resource.
        /// </summary>
        /// <param name="value">A principal that represents the owner of the item.</param>
        Task SetOwnerAsync(IPrincipal value);

        /// <summary>
        /// Gets the owner of the resource.
        /// </summary>
        /// <returns>The owner of the item.</returns>
        /// <remarks>
        /// <para>The DAV:owner property MAY be absent.</para>
        /// </remarks>
        Task<IPrincipal> GetOwnerAsync();


        /// <summary>
        /// Sets the group to which a resource belongs.
        /// </summary>
        /// <param name="value">Principal that represents the group the item belongs to.</param>
        Task SetGroupAsync(IPrincipal value);

        /// <summary>
        /// Gets the group to which a resource belongs.
        /// </summary>
        /// <returns>Principal that represents the group the item belongs to.</returns>
        Task<IPrincipal> GetGroupAsync();


        /// <summary>
        /// Gets a list of privileges that are supported by the item.
        /// </summary>
        /// <returns>A list of privileges supported by the item.</returns>
        Task<IEnumerable<SupportedPrivilege>> GetSupportedPrivilegeSetAsync();

        /// <summary>
        /// Gets the current principal's privileges.
        /// </summary>
        /// <returns>A list of privileges current principal has on the item.</returns>
        Task<IEnumerable<Privilege>> GetCurrentUserPrivilegeSetAsync();

        /// <summary>
        /// Retrieves the value of the DAV:acl property of the item.
        /// </summary>
        /// <param name="propertyNames">Property names specified in the propfind document.</param>
        /// <returns>A list of aces.</returns>
        /// <element name="dav:acl">
        /// <code>
        /// &lt;!ELEMENT acl (ace*)&gt;<br />&lt;!ELEMENT ace ((principal | invert), (grant|deny)?, protected?, inherited?)&gt; 
        /// </code>
        /// </element>
        Task<IEnumerable<ReadAce>> GetAclAsync(IList<PropertyName> propertyNames);

        /// <summary>
        /// Sets full replacement for a current list of access control entries (ACEs)
        /// </summary>
        /// <param name="aces">A list of ACEs.</param>
        Task SetAclAsync(IList<WriteAce> aces);

        /// <summary>
        /// Returns an <see cref="AclRestriction"/> object that contains Access Control List (ACL) restrictions for the item.
        /// </summary>
        /// <returns>An object that contains Access Control List (ACL) restrictions for the resource</returns>
        Task<AclRestriction> GetAclRestrictionsAsync();

        /// <summary>
        /// Gets a list of resources from which a resource's ACL inherits.
        /// </summary>
        /// <returns>A list of resource from which a resource's ACL inherits.</returns>
        Task<IEnumerable<IHierarchyItem>> GetInheritedAclSetAsync();

        /// <summary>
        /// Gets a list of principal collections where the user can perform a PROPFIND request to find principals and obtain principal URL's from property values.
        /// </summary>
        /// <returns>A list of principal collections where the user can perform a PROPFIND.</returns>
        Task<IEnumerable<IPrincipalFolder>> GetPrincipalCollectionSetAsync();

        /// <summary>
        /// Resolves a well-known principal.
        /// </summary>
        /// <param name="wellKnownPrincipal">Well known principal constant.</param>
        /// <returns>Either <b>Principal</b> that corresponds to the well-known principa, or <b>null</b>.</returns>
        /// <remarks>
        /// <para>WebDAV ACL standard defines 5 well-known principals: All, Authenticated, Unauthenticated, Self, Owner and Group. 
        /// They all depend on the context (logged on user, etc.) and the resource itself.</para>
        /// <para>It's the responsibility of the client to find out what principals are avilable on the server. 
        /// The sever sends principal addresses that correspond to the principal relative to the currently processed item. 
        /// E.g. the URL for the current user principal.</para>
        /// <para>For example, MacOS X 10.6.x and iCal clients re-map well known principal names to the addresses exposed by the 
        /// Mac OS node specification. Therefore, they rely on well known principal names definition and look up principals in the following way:
        /// authenticated - @authenticated, unauthenticated - _unauthenticated, all - @all.
        /// </para>
        /// <para>Example:
        /// <code>
        /// &lt;principal&gt; <br />
        /// &lt;href&gt;/principals/users/@authenticated/&lt;/href&gt; <br />
        /// &lt;/principal&gt;
        /// </code>
        /// </para>
        /// </remarks>
        Task<IPrincipal> ResolveWellKnownPrincipalAsync(WellKnownPrincipal wellKnownPrincipal);

        /// <summary>
        /// Performs a depth-infinity search for all IAclHierarchyItems whose owner/group matches a specified value.
        /// </summary>
        /// <param name="matchBy">Defines what property the search should match.</param>
        /// <param name="props">Collection of property names. The server searches for all principals that have ALL these properties and return values specified in their corresponding properties.</param>
        /// <returns>The enumerator of IAclHierarchyItems that match the specified criteria.</returns>
        /// <element name="propfind">
        /// <code>
        /// &lt;d:propfind xmlns:d='DAV:' xmlns:C='http://calendarserver.org/ns/' &gt;<br />
        ///   &lt;d:prop&gt;<br />
        ///   &lt;d:owner/&gt;<br />
        ///  &lt;d:lockdiscovery/&gt;<br />
        ///  &lt;D:current-user-privilege-set/&gt;<br />
        ///  &lt;C:push-transports/&gt;<br />
        ///  &lt;C:pushkey/&gt;<br />
        ///  &lt;/d:prop&gt; <br />
        ///&lt;/d:propfind&gt;
        /// </code>
        /// </element>
        Task<IEnumerable<IAclHierarchyItem>> GetItemsByPropertyAsync(MatchBy matchBy, IList<PropertyName> props);
    }
}
