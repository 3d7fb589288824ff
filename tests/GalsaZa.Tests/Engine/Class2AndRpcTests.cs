using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Class1;
using Xunit;

namespace GalsaZa.Tests.Engine
{
    public class Class2AndRpcTests
    {
        [Fact]
        public async Task Options_OnFolderAndFile_GiveDavAndAllowHeadersFromTheHandlers()
        {
            var root = Dav.Tree();
            var folder = (await Dav.Send(root, "OPTIONS", "/docs/")).Response.HeaderMap;
            var file = (await Dav.Send(root, "OPTIONS", "/c.txt")).Response.HeaderMap;

            Assert.Equal("paging, 1, 2, 3", folder["DAV"]);
            Assert.Equal("1, 2, 3", file["DAV"]);
            foreach (var allow in new[] { folder["Allow"], file["Allow"] })
                Assert.Equal("COPY, DELETE, GET, HEAD, LOCK, MKCOL, MOVE, OPTIONS, POST, PROPFIND, PROPPATCH, PUT, REPORT, UNLOCK", allow);
        }

        [Fact]
        public async Task Lock_NewExclusiveLock_RefreshWithIf_423WhenLocked_ThenUnlock()
        {
            var root = Dav.Tree();
            var file = (MemFile)root.Children[1];
            const string lockinfo = "<d:lockinfo xmlns:d='DAV:'><d:lockscope><d:exclusive/></d:lockscope><d:locktype><d:write/></d:locktype><d:owner>ann</d:owner></d:lockinfo>";

            var locked = await Dav.Send(root, "LOCK", "/c.txt", lockinfo, "Timeout", "Second-300", "Depth", "0");
            Assert.Equal(200, locked.Response.StatusCode);
            string token = file.Locks.Single().Token;
            Assert.Equal("<opaquelocktoken:" + token + ">", locked.Response.HeaderMap["Lock-Token"]);
            var active = locked.Response.Xml.Descendants(XName.Get("activelock", Dav.Ns)).Single();
            Assert.Equal("opaquelocktoken:" + token, active.Prop("href"));
            Assert.Equal(("ann", "Second-300", "0"), (active.Prop("owner"), active.Prop("timeout"), active.Prop("depth")));
            Assert.NotNull(active.Descendants(XName.Get("exclusive", Dav.Ns)).SingleOrDefault());

            var refreshed = await Dav.Send(root, "LOCK", "/c.txt", null, "If", "(<opaquelocktoken:" + token + ">)", "Timeout", "Second-60");
            Assert.Equal(200, refreshed.Response.StatusCode);
            Assert.Equal(TimeSpan.FromSeconds(60), file.Locks.Single().TimeOut);

            Assert.Equal(423, (await Dav.Send(root, "LOCK", "/c.txt", lockinfo)).Response.StatusCode);

            Assert.Equal(204, (await Dav.Send(root, "UNLOCK", "/c.txt", null, "Lock-Token", "<opaquelocktoken:" + token + ">")).Response.StatusCode);
            Assert.Empty(file.Locks);
        }

        [Fact]
        public async Task Lock_UnmappedUrlInAFolderThatHoldsNoLocks_Refused405WithNothingCreated()
        {
            var root = Dav.Tree();
            var request = new TestRequest { Method = "LOCK", Url = "/ghost.txt", Type = "text/xml", Body = Encoding.UTF8.GetBytes("<d:lockinfo xmlns:d='DAV:'><d:lockscope><d:exclusive/></d:lockscope><d:locktype><d:write/></d:locktype></d:lockinfo>") };

            var ctx = await Dav.Send(new DavEngineAsync(), new LockFreeRootContext(root, request));

            Assert.Equal(405, ctx.Response.StatusCode);
            Assert.DoesNotContain(root.Children, c => c.Name == "ghost.txt");
        }

        [Fact]
        public async Task Mkcol_Creates201_Existing405_NoParent409()
        {
            var root = Dav.Tree();
            Assert.Equal(201, (await Dav.Send(root, "MKCOL", "/docs/sub/")).Response.StatusCode);
            Assert.IsType<MemFolder>(((MemFolder)root.Children[0]).Children.Single(c => c.Name == "sub"));

            Assert.Equal(405, (await Dav.Send(root, "MKCOL", "/docs/")).Response.StatusCode);
            Assert.Equal(409, (await Dav.Send(root, "MKCOL", "/none/sub/")).Response.StatusCode);
        }

        [Fact]
        public async Task Move_RenamesAndMovesToAnotherFolder_OverwriteFOnExistingTargetFails412()
        {
            var root = Dav.Tree();
            var docs = (MemFolder)root.Children[0];

            Assert.Equal(201, (await Dav.Send(root, "MOVE", "/docs/a.txt", null, "Destination", "/docs/renamed.txt")).Response.StatusCode);
            Assert.Equal(new[] { "b.txt", "renamed.txt" }, docs.Children.Select(c => c.Name).OrderBy(n => n));

            Assert.Equal(412, (await Dav.Send(root, "MOVE", "/docs/b.txt", null, "Destination", "/docs/renamed.txt", "Overwrite", "F")).Response.StatusCode);
            Assert.Equal(2, docs.Children.Count);

            Assert.Equal(201, (await Dav.Send(root, "MOVE", "/c.txt", null, "Destination", "http://127.0.0.1:8080/docs/c.txt")).Response.StatusCode);
            Assert.Equal("sea", ((MemFile)docs.Children.Single(c => c.Name == "c.txt")).Text);
            Assert.Single(root.Children);
        }

        [Fact]
        public async Task OfficeRpc_FormAndXmlCalls_AreAnsweredByTheirHandlers()
        {
            var engine = new DavEngineAsync { AllowOffice12Versioning = true };
            var root = Dav.Tree();
            Task<TestContext> Rpc(string body) => Dav.Send(engine, root, "POST", "/_vti_bin/_vti_aut/author.dll", body, "Content-Type", "application/x-www-form-urlencoded");

            var version = (await Rpc("method=server+version:12.0.0.6039&service_name=/")).Response;
            Assert.Equal("application/x-vermeer-rpc", version.HeaderMap["Content-Type"]);
            Assert.Contains("<p>method=server+version:12.0.0.6039\n<p>server version=\n<ul>\n<li>major ver=12\n", version.Text);

            Assert.Contains("<p>webUrl=/\n<p>fileUrl=docs/a.txt\n", (await Rpc("method=url+to+web+url:12.0.0.6039&url=/docs/a.txt/&flags=0")).Response.Text);
            Assert.Contains("<li>vti_sourcecontrolsystem\n<li>SX|lw\n", (await Rpc("method=open+service:12.0.0.6039&service_name=/")).Response.Text);

            var meta = (await Rpc("method=getDocsMetaInfo:12.0.0.6039&url%5flist=%5bhttp://127.0.0.1:8080/docs%5d&listHiddenDocs=false")).Response;
            Assert.Equal(200, meta.StatusCode);
            Assert.Contains("<p>urldirs=\n<ul>\n<ul>\n<li>url=docs\n", meta.Text);

            var versions = (await Rpc("<?xml version='1.0'?><soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body><GetVersions xmlns='http://schemas.microsoft.com/sharepoint/soap/'><fileName>/docs/a.txt</fileName></GetVersions></soap:Body></soap:Envelope>")).Response;
            var result = versions.Xml.Descendants(XName.Get("result", "http://schemas.microsoft.com/sharepoint/soap/")).Single();
            Assert.Equal(("@V1.0", "http://127.0.0.1:8080/docs/a.txt", "11"), (result.Attribute("version").Value, result.Attribute("url").Value, result.Attribute("size").Value));
        }

        /// <summary>Hands the tree's root out as a folder that holds no locks (IFolder, not ILock), as the example server's DiskFolder.</summary>
        private class LockFreeRootContext : TestContext
        {
            public LockFreeRootContext(MemFolder root, TestRequest request) : base(root, request) { }

            public override async Task<IHierarchyItem> GetHierarchyItemAsync(string path)
            {
                IHierarchyItem item = await base.GetHierarchyItemAsync(path);
                if (item != Root) return item;
                IFolder folder = DispatchProxy.Create<IFolder, LockFreeFolder>();
                ((LockFreeFolder)(object)folder).Folder = Root;
                return folder;
            }
        }

        public class LockFreeFolder : DispatchProxy
        {
            internal MemFolder Folder;
            protected override object Invoke(MethodInfo method, object[] args) => method.Invoke(Folder, args);
        }
    }
}
