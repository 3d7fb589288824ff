/*
 * Drives DELETE, COPY and UNLOCK through the shared in-memory tree from Dav.Tree(). The tree is a
 * "docs" folder holding two files, followed by "c.txt" containing "sea". Each test sends requests
 * with Dav.Send and checks the status code. It then inspects the MemFolder and MemFile objects
 * directly to confirm what changed and what did not.
 */
using System.Threading.Tasks;
using GalsaZa.WebDAV.Server.Class2;
using Xunit;

namespace GalsaZa.Tests.Engine
{
    public class NamespaceTests
    {
        [Fact]
        public async Task Delete_RemovesTheItem_AndMissingItemIs404()
        {
            var root = Dav.Tree();
            var ctx = await Dav.Send(root, "DELETE", "/docs/");
            Assert.Equal(204, ctx.Response.StatusCode);
            // Only c.txt should remain, because the root starts with two children.
            Assert.Single(root.Children);

            // Deleting the same path a second time finds nothing, so the engine reports 404
            // instead of 204.
            Assert.Equal(404, (await Dav.Send(root, "DELETE", "/docs/")).Response.StatusCode);
        }

        [Fact]
        public async Task Copy_DepthInfinityCopiesSubtree_Depth0OnlyTheFolder()
        {
            var root = Dav.Tree();
            // The Destination is a full URL with scheme and host, and the engine must reduce it to
            // the path /deep/. With no Depth header the copy is deep, so both files come along.
            Assert.Equal(201, (await Dav.Send(root, "COPY", "/docs/", null, "Destination", "http://127.0.0.1:8080/deep/")).Response.StatusCode);
            Assert.Equal(201, (await Dav.Send(root, "COPY", "/docs/", null, "Destination", "/flat/", "Depth", "0")).Response.StatusCode);

            Assert.Equal(2, ((MemFolder)root.Children.Find(c => c.Name == "deep")).Children.Count);
            // Depth 0 copies the folder itself but none of its members, giving an empty /flat/.
            Assert.Empty(((MemFolder)root.Children.Find(c => c.Name == "flat")).Children);
            // The source folder still has its two files, so COPY never moves content.
            Assert.Equal(2, ((MemFolder)root.Children[0]).Children.Count);
        }

        [Fact]
        public async Task Copy_OverwriteFOnExistingTarget_Fails412AndKeepsTarget()
        {
            var root = Dav.Tree();
            var ctx = await Dav.Send(root, "COPY", "/docs/a.txt", null, "Destination", "/c.txt", "Overwrite", "F");
            Assert.Equal(412, ctx.Response.StatusCode);
            // Overwrite: F against an existing target gives 412 Precondition Failed, and c.txt
            // keeps its original "sea".
            Assert.Equal("sea", ((MemFile)root.Children[1]).Text);

            // Without the Overwrite header the existing c.txt is replaced, and the test expects
            // 201 here.
            Assert.Equal(201, (await Dav.Send(root, "COPY", "/docs/a.txt", null, "Destination", "/c.txt")).Response.StatusCode);
            // The file is looked up by name rather than by index, so the check does not depend on
            // where the replaced item sits in Children.
            Assert.Equal("hello world", ((MemFile)root.Children.Find(c => c.Name == "c.txt")).Text);
        }

        [Fact]
        public async Task Unlock_ReleasesTheLockNamedByLockToken_AndNeedsTheHeader()
        {
            var root = Dav.Tree();
            var file = (MemFile)root.Children[1];
            // The lock is taken directly on the MemFile, bypassing HTTP, so only UNLOCK goes
            // through the engine.
            var token = (await file.LockAsync(LockLevel.Exclusive, false, null, "me")).Token;

            // UNLOCK without a Lock-Token header is rejected with 400 and leaves the lock in
            // place.
            Assert.Equal(400, (await Dav.Send(root, "UNLOCK", "/c.txt")).Response.StatusCode);
            Assert.Single(file.Locks);

            // The token has to be sent wrapped in angle brackets with the opaquelocktoken: prefix
            // before the engine will match it to the stored lock.
            var ctx = await Dav.Send(root, "UNLOCK", "/c.txt", null, "Lock-Token", "<opaquelocktoken:" + token + ">");
            Assert.Equal(204, ctx.Response.StatusCode);
            Assert.Empty(file.Locks);
        }
    }
}
