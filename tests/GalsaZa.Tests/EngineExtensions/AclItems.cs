/*
 * Provides in-memory ACL test doubles: a file with owner, group and access control entries,
 * principals that can be groups, and a folder that holds and searches principals. AclFile asks its
 * PrincipalFolder for "alice" whenever the current user is needed. Its Granted list decides which
 * privileges the current user has, so tests can remove ReadAcl or WriteAcl to force
 * NeedPrivilegesException. Group membership is not stored both ways. Each AclPrincipal keeps only
 * its Members list, and membership is worked out by scanning the principals in the same parent
 * folder.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalsaZa.Tests.Engine;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Acl;

namespace GalsaZa.Tests.EngineExtensions
{
    // A file with an access control list, principals (users and groups) in a principal folder; "alice" is the current user.

    internal class AclFile : MemFile, IAclHierarchyItem
    {
        /// <summary>
        /// The folder that supplies the current user and the principal-collection-set. It must
        /// contain exactly one principal named "alice".
        /// </summary>
        public PrincipalFolder Principals;
        public IPrincipal Owner, Group;
        public List<ReadAce> Aces = new List<ReadAce>();
        /// <summary>
        /// Privileges the current user holds on this file. They are reported as
        /// current-user-privilege-set in this order and checked before the ACL is read or written.
        /// </summary>
        public List<Privilege> Granted = new List<Privilege> { Privilege.Read, Privilege.ReadAcl, Privilege.WriteAcl };
        public AclFile(string name, PrincipalFolder principals) : base(name, "acl") { Principals = principals; }

        public Task<IPrincipal> GetCurrentUserPrincipalAsync() => Task.FromResult<IPrincipal>(Principals.Get("alice"));
        public Task SetOwnerAsync(IPrincipal value) { Owner = value; return Task.CompletedTask; }
        public Task<IPrincipal> GetOwnerAsync() => Task.FromResult(Owner);
        public Task SetGroupAsync(IPrincipal value) { Group = value; return Task.CompletedTask; }
        public Task<IPrincipal> GetGroupAsync() => Task.FromResult(Group);
        public Task<IEnumerable<Privilege>> GetCurrentUserPrivilegeSetAsync() => Task.FromResult<IEnumerable<Privilege>>(Granted);
        /// <summary>
        /// Throws NeedPrivilegesException naming this item's path and ReadAcl when that privilege
        /// has been removed from Granted. Otherwise it returns the live Aces list itself, not a
        /// copy.
        /// </summary>
        public Task<IEnumerable<ReadAce>> GetAclAsync(IList<PropertyName> propertyNames) =>
            Granted.Contains(Privilege.ReadAcl) ? Task.FromResult<IEnumerable<ReadAce>>(Aces) : throw new NeedPrivilegesException("Not allowed", Path, Privilege.ReadAcl);
        public Task<AclRestriction> GetAclRestrictionsAsync() => Task.FromResult(new AclRestriction { GrantOnly = true });
        public Task<IEnumerable<IHierarchyItem>> GetInheritedAclSetAsync() => Task.FromResult<IEnumerable<IHierarchyItem>>(new IHierarchyItem[] { Parent });
        public Task<IEnumerable<IPrincipalFolder>> GetPrincipalCollectionSetAsync() => Task.FromResult<IEnumerable<IPrincipalFolder>>(new[] { Principals });
        /// <summary>
        /// Builds a new principal on every call, named after the enum value. Setting WellKnown
        /// gives it the short path "/" plus that name and makes IsWellKnownPrincipal match.
        /// </summary>
        public Task<IPrincipal> ResolveWellKnownPrincipalAsync(WellKnownPrincipal wellKnown) => Task.FromResult<IPrincipal>(new AclPrincipal(wellKnown.ToString()) { WellKnown = wellKnown });

        /// <summary>
        /// One root privilege, All, aggregating Read and WriteAcl, so three supported-privilege
        /// elements are written in total.
        /// </summary>
        public Task<IEnumerable<SupportedPrivilege>> GetSupportedPrivilegeSetAsync() => Task.FromResult<IEnumerable<SupportedPrivilege>>(new[] {
            new SupportedPrivilege { Privilege = Privilege.All, Description = "everything", AggregatedPrivileges = new[] {
                new SupportedPrivilege { Privilege = Privilege.Read, Description = "read" }, new SupportedPrivilege { Privilege = Privilege.WriteAcl, Description = "write acl" } } } });

        public Task SetAclAsync(IList<WriteAce> aces)
        {
            // The privilege check comes before any change, so a refused request leaves the
            // existing Aces untouched.
            if (!Granted.Contains(Privilege.WriteAcl)) throw new NeedPrivilegesException("Not allowed", Path, Privilege.WriteAcl);
            // Each incoming WriteAce becomes a fresh ReadAce with the same principal and copied
            // grant and deny lists. The whole list is replaced rather than merged, and IsProtected
            // is not carried over.
            Aces = aces.Select(a => { var r = new ReadAce { Principal = a.Principal }; r.GrantPrivileges.AddRange(a.GrantPrivileges); r.DenyPrivileges.AddRange(a.DenyPrivileges); return r; }).ToList();
            return Task.CompletedTask;
        }

        public async Task<IEnumerable<IAclHierarchyItem>> GetItemsByPropertyAsync(MatchBy matchBy, IList<PropertyName> props)
        {
            var me = await GetCurrentUserPrincipalAsync();
            // Returns the sibling ACL files whose owner, or whose group for any other MatchBy
            // value, is the current user. The match is by object reference.
            return Parent.Children.OfType<AclFile>().Where(f => (matchBy == MatchBy.Owner ? f.Owner : f.Group) == me).ToList();
        }
    }

    internal class AclPrincipal : MemFile, IPrincipal
    {
        public WellKnownPrincipal? WellKnown;
        public List<IPrincipal> Members = new List<IPrincipal>();
        public AclPrincipal(string name, params IPrincipal[] members) : base(name, "") { Members.AddRange(members); }

        /// <summary>
        /// A principal made for a well-known value lives outside any folder, so its path is built
        /// from the name alone instead of the parent path.
        /// </summary>
        public override string Path => WellKnown == null ? base.Path : "/" + Name;
        public bool IsWellKnownPrincipal(WellKnownPrincipal wellKnown) => WellKnown == wellKnown;
        public Task SetGroupMembersAsync(IList<IPrincipal> members) { Members = members.ToList(); return Task.CompletedTask; }
        public Task<IEnumerable<IPrincipal>> GetGroupMembersAsync() => Task.FromResult<IEnumerable<IPrincipal>>(Members);
        /// <summary>
        /// Membership is derived on each call by scanning the principals in the same parent for
        /// groups whose Members contain this instance. With the test tree, bob gives [team].
        /// </summary>
        public Task<IEnumerable<IPrincipal>> GetGroupMembershipAsync() =>
            Task.FromResult<IEnumerable<IPrincipal>>(Parent.Children.OfType<AclPrincipal>().Where(g => g.Members.Contains(this)).ToList());
    }

    internal class PrincipalFolder : MemFolder, IPrincipalFolder
    {
        public PrincipalFolder(string name, params MemItem[] principals) : base(name, principals) { }
        /// <summary>
        /// Single throws if no child, or more than one child, has the name, and the cast throws if
        /// that child is not an AclPrincipal.
        /// </summary>
        public AclPrincipal Get(string name) => (AclPrincipal)Children.Single(c => c.Name == name);

        Task<IPrincipalFolder> IPrincipalFolder.CreateFolderAsync(string name) { var f = new PrincipalFolder(name); Put(f); return Task.FromResult<IPrincipalFolder>(f); }
        public Task<IPrincipal> CreatePrincipalAsync(string name) { var p = new AclPrincipal(name); Put(p); return Task.FromResult<IPrincipal>(p); }
        /// <summary>
        /// Ignores the requested properties and always returns alice, which is the current user.
        /// </summary>
        public Task<IEnumerable<IPrincipal>> GetMatchingPrincipalsAsync(IList<PropertyName> props) => Task.FromResult<IEnumerable<IPrincipal>>(new[] { Get("alice") });

        public Task<IEnumerable<IPrincipal>> FindPrincipalsByPropertyValuesAsync(IList<PropertyValue> propValuesToSearch, IList<PropertyName> propsToReturn) =>
            Task.FromResult<IEnumerable<IPrincipal>>(Children.OfType<AclPrincipal>().Where(p => propValuesToSearch.All(v => v.QualifiedName.Name == "displayname" && p.Name.Contains(v.Value))).ToList());

        public Task<IEnumerable<PropertyDescription>> GetPrincipalSearcheablePropertiesAsync() =>
            Task.FromResult<IEnumerable<PropertyDescription>>(new[] { new PropertyDescription { Name = new PropertyName("displayname", "DAV:"), Description = "Name", Lang = "en" } });
    }
}
