/*
 * Exercises the ACL extensions of the engine through PROPFIND, ACL and REPORT requests against a
 * small tree built by Tree(). The root holds a principals folder (alice, bob and team, which
 * contains both) and doc.txt. doc.txt is owned by alice, has team as its group, and has one
 * protected ACE granting bob Read. Expected hrefs follow from the in-memory paths, so principals
 * appear as /principals/name. One test changes doc.Granted between requests to see how the engine
 * reports a missing privilege.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Tests.Engine;
using GalsaZa.WebDAV.Server.Acl;
using Xunit;

namespace GalsaZa.Tests.EngineExtensions
{
    public class AclTests
    {
        private static (MemFolder root, AclFile doc, PrincipalFolder principals) Tree()
        {
            var alice = new AclPrincipal("alice");
            var bob = new AclPrincipal("bob");
            var principals = new PrincipalFolder("principals", alice, bob, new AclPrincipal("team", alice, bob));
            var doc = new AclFile("doc.txt", principals) { Owner = alice, Group = principals.Get("team") };
            // The ACE is marked protected so the test can check that the protected element is
            // written.
            doc.Aces.Add(new ReadAce { Principal = bob, IsProtected = true });
            doc.Aces[0].GrantPrivileges.Add(Privilege.Read);
            // The root has an empty name, which makes its path "/" and puts the principals under
            // /principals/.
            return (new MemFolder("", principals, doc), doc, principals);
        }

        [Fact]
        public async Task Propfind_WritesAclProperties()
        {
            var (root, _, _) = Tree();
            // Depth infinity is used so one request returns doc.txt and also each principal, whose
            // group properties are checked further down.
            var ctx = await Dav.Send(root, "PROPFIND", "/", "<d:propfind xmlns:d='DAV:'><d:prop><d:owner/><d:group/><d:acl/><d:current-user-privilege-set/><d:supported-privilege-set/>" +
                "<d:principal-collection-set/><d:current-user-principal/><d:acl-restrictions/><d:inherited-acl-set/><d:group-member-set/><d:group-membership/><d:principal-URL/></d:prop></d:propfind>", "Depth", "infinity");

            Assert.Equal(207, ctx.Response.StatusCode);
            var doc = ctx.Response.Xml.Response("/doc.txt");
            Assert.Equal("/principals/alice", doc.Prop("owner"));
            Assert.Equal("/principals/team", doc.Prop("group"));
            // The ace element is taken from the first propstat, which holds the successfully
            // returned properties.
            Assert.Equal("/principals/bob", doc.Element(XName.Get("propstat", Dav.Ns)).Descendants(XName.Get("ace", Dav.Ns)).Single().Element(XName.Get("principal", Dav.Ns)).Value);
            Assert.NotNull(doc.Descendants(XName.Get("ace", Dav.Ns)).Single().Element(XName.Get("protected", Dav.Ns)));
            // The names come back in the order of the Granted list: read, read-acl, write-acl.
            Assert.Equal(new[] { "read", "read-acl", "write-acl" }, doc.Descendants(XName.Get("current-user-privilege-set", Dav.Ns)).Single().Descendants(XName.Get("privilege", Dav.Ns)).Select(p => p.Elements().Single().Name.LocalName));
            // Three: All plus the Read and WriteAcl privileges aggregated under it.
            Assert.Equal(3, doc.Descendants(XName.Get("supported-privilege", Dav.Ns)).Count());
            Assert.Equal("/principals/", doc.Prop("principal-collection-set"));
            Assert.Equal("/principals/alice", doc.Prop("current-user-principal"));
            Assert.NotNull(doc.Descendants(XName.Get("grant-only", Dav.Ns)).SingleOrDefault());
            // The inherited set is doc.txt's parent, the root, whose path is "/".
            Assert.Equal("/", doc.Prop("inherited-acl-set"));
            var team = ctx.Response.Xml.Response("/principals/team");
            // Members are listed in the order they were passed to the team constructor.
            Assert.Equal(new[] { "/principals/alice", "/principals/bob" }, team.Descendants(XName.Get("group-member-set", Dav.Ns)).Single().Elements().Select(e => e.Value));
            // bob's membership is not stored; it comes from finding team among the principals that
            // list bob as a member.
            Assert.Equal("/principals/team", ctx.Response.Xml.Response("/principals/bob").Prop("group-membership"));
            Assert.Equal("/principals/bob", ctx.Response.Xml.Response("/principals/bob").Prop("principal-URL"));
        }

        [Fact]
        public async Task Acl_SetsAces_AndWithoutWriteAclOrReadAclFails403NeedPrivileges()
        {
            var (root, doc, principals) = Tree();
            const string body = "<d:acl xmlns:d='DAV:'><d:ace><d:principal><d:href>/principals/team</d:href></d:principal><d:grant><d:privilege><d:read/></d:privilege><d:privilege><d:write/></d:privilege></d:grant></d:ace>" +
                "<d:ace><d:principal><d:all/></d:principal><d:deny><d:privilege><d:write/></d:privilege></d:deny></d:ace></d:acl>";

            // The team href is resolved to the existing principal object, and the all element
            // becomes a well-known principal built by ResolveWellKnownPrincipalAsync.
            Assert.Equal(200, (await Dav.Send(root, "ACL", "/doc.txt", body)).Response.StatusCode);
            Assert.Same(principals.Get("team"), doc.Aces[0].Principal);
            Assert.Equal(new[] { Privilege.Read, Privilege.Write }, doc.Aces[0].GrantPrivileges);
            Assert.True(doc.Aces[1].Principal.IsWellKnownPrincipal(WellKnownPrincipal.All));
            Assert.Equal(new[] { Privilege.Write }, doc.Aces[1].DenyPrivileges);

            // Without WriteAcl, SetAclAsync throws before changing Aces. The engine is expected to
            // turn that into 403 with a need-privileges body naming the resource and the missing
            // privilege.
            doc.Granted.Remove(Privilege.WriteAcl);
            var denied = await Dav.Send(root, "ACL", "/doc.txt", body);
            Assert.Equal(403, denied.Response.StatusCode);
            var need = denied.Response.Xml.Root.Element(XName.Get("need-privileges", Dav.Ns));
            Assert.Equal("/doc.txt", need.Descendants(XName.Get("href", Dav.Ns)).Single().Value);
            Assert.NotNull(need.Descendants(XName.Get("write-acl", Dav.Ns)).SingleOrDefault());
            // Still the two ACEs from the successful request, so the refused ACL changed nothing.
            Assert.Equal(2, doc.Aces.Count);

            // Without ReadAcl, only the acl property fails with 403 inside the multistatus, while
            // owner is still returned in the same response.
            doc.Granted.Remove(Privilege.ReadAcl);
            var hidden = (await Dav.Send(root, "PROPFIND", "/doc.txt", "<d:propfind xmlns:d='DAV:'><d:prop><d:acl/><d:owner/></d:prop></d:propfind>", "Depth", "0")).Response.Xml.Response("/doc.txt");
            Assert.Contains("403", hidden.StatusOf("acl"));
            Assert.NotNull(hidden.Descendants(XName.Get("need-privileges", Dav.Ns)).Single().Descendants(XName.Get("read-acl", Dav.Ns)).SingleOrDefault());
            Assert.Equal("/principals/alice", hidden.Prop("owner"));
        }

        [Fact]
        public async Task PrincipalReports()
        {
            var (root, _, _) = Tree();
            // principal-match with self on the principals folder lists the principals that
            // GetMatchingPrincipalsAsync returns, which is always alice.
            var self = await Dav.Send(root, "REPORT", "/principals/", "<d:principal-match xmlns:d='DAV:'><d:self/><d:prop><d:displayname/></d:prop></d:principal-match>");
            Assert.Equal("alice", self.Response.Xml.Response("/principals/alice").Prop("displayname"));

            // principal-property owner on doc.txt returns the ACL files whose owner is the current
            // user. alice owns doc.txt, so doc.txt itself comes back.
            var owned = await Dav.Send(root, "REPORT", "/doc.txt", "<d:principal-match xmlns:d='DAV:'><d:principal-property><d:owner/></d:principal-property><d:prop><d:displayname/></d:prop></d:principal-match>");
            Assert.Equal("doc.txt", owned.Response.Xml.Response("/doc.txt").Prop("displayname"));

            // The search runs over the principal-collection-set of doc.txt, and "bo" matches only
            // bob because the name match is a case-sensitive substring test.
            var search = await Dav.Send(root, "REPORT", "/doc.txt", "<d:principal-property-search xmlns:d='DAV:'><d:property-search><d:prop><d:displayname/></d:prop><d:match>bo</d:match></d:property-search>" +
                "<d:prop><d:displayname/></d:prop><d:apply-to-principal-collection-set/></d:principal-property-search>");
            Assert.Equal(new[] { "bob" }, search.Response.Xml.Descendants(XName.Get("displayname", Dav.Ns)).Select(e => e.Value));

            // The report lists the properties a client may search on, here just displayname with
            // the description "Name".
            var set = await Dav.Send(root, "REPORT", "/principals/", "<d:principal-search-property-set xmlns:d='DAV:'/>");
            var prop = set.Response.Xml.Root.Element(XName.Get("principal-search-property", Dav.Ns));
            Assert.NotNull(prop.Element(XName.Get("prop", Dav.Ns)).Element(XName.Get("displayname", Dav.Ns)));
            Assert.Equal("Name", prop.Element(XName.Get("description", Dav.Ns)).Value);

            // acl-principal-prop-set returns the principals named in doc.txt's ACEs, which is only
            // bob.
            var propSet = await Dav.Send(root, "REPORT", "/doc.txt", "<d:acl-principal-prop-set xmlns:d='DAV:'><d:prop><d:displayname/></d:prop></d:acl-principal-prop-set>");
            Assert.Equal("bob", propSet.Response.Xml.Response("/principals/bob").Prop("displayname"));
        }
    }
}
