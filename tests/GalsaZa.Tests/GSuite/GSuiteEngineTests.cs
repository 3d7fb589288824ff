/*
 * Runs the GSuite methods GEDIT, GPREVIEW, GUNLOCK, GREMOVEPREVIEW and OPTIONS, plus Drive change
 * notifications, through the engine, and checks both the HTTP answer and what the engine stores on
 * disk. Each test instance gets a new temporary Drive folder, which the engine finds through an
 * environment variable, and one in-memory document whose locks, writes and content the assertions
 * inspect. Run builds an ASP.NET Core request, converts its context and runs the handler the
 * engine returns when the method is registered. Helpers read the engine's files, revisions and
 * channels back as JSON. EditInDrive adds a newer revision, so later GUNLOCK or notification calls
 * find content to write back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.GSuite.Server;
using GalsaZa.Server;
using GalsaZa.Server.Extensibility;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Class2;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace GalsaZa.Tests.GSuite
{
    /// <summary>
    /// GSuite methods through the engine's registered handlers (behind its licence check), on WebDAV
    /// items of the test's own and the local Drive stand-in in a folder of each test.
    /// </summary>
    public class GSuiteEngineTests : IDisposable
    {
        /// <summary>
        /// MIME type for Word documents, reported by the in-memory document as its ContentType.
        /// </summary>
        private const string Docx = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
        /// <summary>
        /// Namespace of the gedit and grevisionid elements, used both in GEDIT answers and in the
        /// GUNLOCK bodies built by Unlock.
        /// </summary>
        private static readonly XNamespace Edit = "https://www.galsaza.com/geditschema/";
        private static readonly XNamespace Dav = "DAV:";
        /// <summary>
        /// A fresh 2048-bit RSA private key in PKCS#8 PEM, made once per test run and passed to the
        /// engine together with the service account address.
        /// </summary>
        private static readonly string Key = RSA.Create(2048).ExportPkcs8PrivateKeyPem();

        /// <summary>
        /// Unique for each test, since xUnit builds a new instance of the class for every test;
        /// Dispose deletes it.
        /// </summary>
        private readonly string drive = Path.Combine(Path.GetTempPath(), "gsuite-drive-" + Guid.NewGuid().ToString("N"));
        private readonly GSuiteEngineAsync engine;
        private readonly Doc doc = new Doc("/docs/a.docx", "v1");

        public GSuiteEngineTests()
        {
            // Set before the engine is constructed; every helper below reads files, revisions and
            // channels from under this folder.
            Environment.SetEnvironmentVariable("GALSAZA_GOOGLE_DRIVE_DIR", drive);
            engine = new GSuiteEngineAsync("gsuite@example.iam.gserviceaccount.com", Key);
        }

        public void Dispose()
        {
            // Deletes the folder recursively, with everything the engine stored in it.
            Directory.Delete(drive, true);
        }

        /// <summary>
        /// In-memory document that keeps its whole content in one byte array, counts writes, and
        /// holds a lock list that LockAsync and UnlockAsync change. Members outside the GSuite flow
        /// throw NotSupportedException, so any test that reaches one fails.
        /// </summary>
        private class Doc : IHierarchyItem, IContent, ILock
        {
            public byte[] Content;
            /// <summary>
            /// Counts WriteAsync calls; zero shows that the engine left the content alone.
            /// </summary>
            public int Writes;
            public readonly List<LockInfo> Locks = new List<LockInfo>();
            public Doc(string path, string content) { Path = path; Content = Encoding.UTF8.GetBytes(content); }
            public string Text => Encoding.UTF8.GetString(Content);
            public string Name => System.IO.Path.GetFileName(Path);
            public string Path { get; }
            public DateTime Modified => DateTime.UtcNow;
            public DateTime Created => DateTime.UtcNow;
            public string ContentType => Docx;
            public long ContentLength => Content.Length;
            /// <summary>
            /// Hex SHA-1 of the content, so it changes whenever different bytes are written; the
            /// notification test expects the renewed channel's Id to equal it.
            /// </summary>
            public string Etag => Convert.ToHexString(SHA1.HashData(Content));
            public Task ReadAsync(Stream output, long startIndex, long count) => output.WriteAsync(Content, (int)startIndex, (int)count);
            /// <summary>
            /// Replaces the whole content with the stream, ignoring startIndex and totalFileSize,
            /// and counts the write.
            /// </summary>
            public async Task<bool> WriteAsync(Stream content, string contentType, long startIndex, long totalFileSize)
            {
                var buffer = new MemoryStream();
                await content.CopyToAsync(buffer);
                Content = buffer.ToArray();
                Writes++;
                return true;
            }
            public Task<LockResult> LockAsync(LockLevel level, bool isDeep, TimeSpan? requestedTimeOut, string owner)
            {
                // Each lock gets a new GUID token; GEDIT answers and GUNLOCK headers carry it with
                // the opaquelocktoken: prefix.
                var info = new LockInfo(level, isDeep, Guid.NewGuid().ToString(), requestedTimeOut, owner, Path);
                Locks.Add(info);
                // Grants the requested timeout, or one hour when none is asked for; a Timeout
                // header of Second-600 arrives here as 600 seconds.
                return Task.FromResult(new LockResult(info.Token, requestedTimeOut ?? TimeSpan.FromHours(1)));
            }
            /// <summary>
            /// Removes every lock with this token; an unknown token removes nothing.
            /// </summary>
            public Task UnlockAsync(string lockToken) { Locks.RemoveAll(l => l.Token == lockToken); return Task.CompletedTask; }
            /// <summary>
            /// Returns a copy, so callers can enumerate it while locks are added or removed.
            /// </summary>
            public Task<IEnumerable<LockInfo>> GetActiveLocksAsync() => Task.FromResult<IEnumerable<LockInfo>>(Locks.ToList());
            public Task<RefreshLockResult> RefreshLockAsync(string token, TimeSpan? requestedTimeOut) => throw new NotSupportedException();
            public Task CopyToAsync(IItemCollection destFolder, string destName, bool deep, MultistatusException multistatus) => throw new NotSupportedException();
            public Task MoveToAsync(IItemCollection destFolder, string destName, MultistatusException multistatus) => throw new NotSupportedException();
            public Task DeleteAsync(MultistatusException multistatus) => throw new NotSupportedException();
            public Task<IEnumerable<PropertyValue>> GetPropertiesAsync(IList<PropertyName> props, bool allprop) => throw new NotSupportedException();
            public Task<IEnumerable<PropertyName>> GetPropertyNamesAsync() => throw new NotSupportedException();
            public Task UpdatePropertiesAsync(IList<PropertyValue> setProps, IList<PropertyName> delProps, MultistatusException multistatus) => throw new NotSupportedException();
        }

        /// <summary>
        /// Resolves only the document's own path; any other path, such as /GNotifications, gives a
        /// null item.
        /// </summary>
        private class Context : ContextCoreAsync<IHierarchyItem>
        {
            private readonly Doc doc;
            public Context(HttpContext http, Doc doc) : base(http) { this.doc = doc; }
            public override Task<IHierarchyItem> GetHierarchyItemAsync(string path) => Task.FromResult<IHierarchyItem>(path == doc.Path ? doc : null);
        }

        /// <summary>
        /// Given to RegisterMethodHandler as the method's existing handler. It applies to no item
        /// and writes nothing, so every answer comes from the handler the engine returns.
        /// </summary>
        private class Noop : IMethodHandler<IHierarchyItemBase>
        {
            public bool EnableOutputBuffering => false;
            public bool EnableOutputDebugLogging => false;
            public bool EnableInputDebugLogging => false;
            public bool AppliesTo(IHierarchyItemBase item) => false;
            public Task ProcessRequestAsync(ContextAsync<IHierarchyItemBase> context, IHierarchyItemBase item) => Task.CompletedTask;
        }

        /// <summary>Runs the engine's handler for <paramref name="method"/> on the test's item; returns the HTTP response.</summary>
        private async Task<HttpResponse> Run(string method, string path, IDictionary<string, string> headers = null, string body = "")
        {
            var http = new DefaultHttpContext();
            http.Request.Method = method;
            http.Request.Scheme = "http";
            http.Request.Host = new HostString("127.0.0.1", 8080);
            http.Request.Path = path;
            http.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(body));
            // With a null dictionary, no headers are added.
            foreach (var header in headers ?? new Dictionary<string, string>())
                http.Request.Headers[header.Key] = header.Value;
            http.Response.Body = new MemoryStream();
            // The GSuite context wraps the WebDAV context, and the engine is attached to it before
            // the handler runs.
            ContextAsync<IHierarchyItemBase> context = ContextConverter.ConvertToGSuiteContext(new Context(http, doc));
            context.Engine = engine;
            // The handler returned by registration is the one that runs. A DavException it throws
            // is not caught here, and the bad-request test relies on that.
            IMethodHandler<IHierarchyItemBase> handler = engine.RegisterMethodHandler(method, new Noop());
            await handler.ProcessRequestAsync(context, await context.GetHierarchyItemAsync(path));
            // Rewinds the response body so that Xml and other readers start from its first byte.
            http.Response.Body.Position = 0;
            return http.Response;
        }

        /// <summary>
        /// Root of the XML answer, the prop element that holds gedit, gpreview, grevisionid and
        /// lockdiscovery.
        /// </summary>
        private static XElement Xml(HttpResponse response) => XDocument.Load(response.Body).Root;

        /// <summary>
        /// Each Drive file is a folder named by its id under files, holding file.json and a
        /// revisions folder.
        /// </summary>
        private string FileDir(string id) => Path.Combine(drive, "files", id);

        /// <summary>
        /// The first test reads File (Name, MimeType, Parents) and Permissions from file.json.
        /// </summary>
        private JsonElement Stored(string id) => JsonDocument.Parse(File.ReadAllText(Path.Combine(FileDir(id), "file.json"))).RootElement;

        /// <summary>
        /// Each JSON file under channels is one watch; its Channel object has Id, ResourceId, Token
        /// and Address.
        /// </summary>
        private JsonElement[] Channels() => Directory.GetFiles(Path.Combine(drive, "channels"))
            .Select(f => JsonDocument.Parse(File.ReadAllText(f)).RootElement.GetProperty("Channel")).ToArray();

        /// <summary>What an edit in Google Docs does: the file gets a new revision.</summary>
        private void EditInDrive(string id, string revision, string text) => File.WriteAllText(Path.Combine(FileDir(id), "revisions", revision), text);

        /// <summary>
        /// Runs GEDIT and returns the edit id and the token of the only lock; Single throws when
        /// GEDIT made no lock or more than one.
        /// </summary>
        private async Task<(string id, string token)> Gedit()
        {
            XElement prop = Xml(await Run("GEDIT", doc.Path));
            return (prop.Element(Edit + "gedit").Value, doc.Locks.Single().Token);
        }

        /// <summary>
        /// GUNLOCK body naming the revision the client last had, as a DAV prop with grevisionid;
        /// GEDIT answers revision 1.
        /// </summary>
        private static string Unlock(string revision) => "<d:prop xmlns:d=\"DAV:\" xmlns:galsaza=\"https://www.galsaza.com/geditschema/\"><galsaza:grevisionid>" + revision + "</galsaza:grevisionid></d:prop>";

        [Fact]
        public async Task GeditLocksUploadsSharesAndAnswersEditIdRevisionAndLock()
        {
            // Timeout Second-600 must become an exclusive lock of 600 seconds.
            HttpResponse response = await Run("GEDIT", doc.Path, new Dictionary<string, string> { ["Timeout"] = "Second-600" });

            XElement prop = Xml(response);
            string id = prop.Element(Edit + "gedit").Value;
            LockInfo lockInfo = doc.Locks.Single();
            Assert.Equal(LockLevel.Exclusive, lockInfo.Level);
            Assert.Equal(TimeSpan.FromSeconds(600), lockInfo.TimeOut);
            JsonElement file = Stored(id).GetProperty("File");
            Assert.Equal("a.docx", file.GetProperty("Name").GetString());
            Assert.Equal("application/vnd.google-apps.document", file.GetProperty("MimeType").GetString());
            Assert.Equal("http://127.0.0.1:8080/docs", Stored(file.GetProperty("Parents")[0].GetString()).GetProperty("File").GetProperty("Name").GetString());
            // Revision 1 holds the document's content at upload, "v1".
            Assert.Equal("v1", File.ReadAllText(Path.Combine(FileDir(id), "revisions", "1")));
            JsonElement permission = Stored(id).GetProperty("Permissions").EnumerateArray().Single();
            Assert.Equal(("anyone", "writer"), (permission.GetProperty("Type").GetString(), permission.GetProperty("Role").GetString()));
            Assert.Equal("1", prop.Element(Edit + "grevisionid").Value);
            // lockdiscovery carries the lock token in an href with the opaquelocktoken: prefix.
            Assert.Equal("opaquelocktoken:" + lockInfo.Token, prop.Element(Dav + "lockdiscovery").Descendants(Dav + "href").Single().Value);
            // Exactly one watch channel, posting to the GNotifications path on the request's own
            // host.
            Assert.Equal("http://127.0.0.1:8080/GNotifications", Channels().Single().GetProperty("Address").GetString());
        }

        [Fact]
        public async Task GpreviewAnswersReadOnlyPreviewId()
        {
            XElement prop = Xml(await Run("GPREVIEW", doc.Path));

            // Previews answer in their own namespace.
            string id = prop.Element((XNamespace)"https://www.galsaza.com/gpreviewschema/" + "gpreview").Value;
            Assert.True(Directory.Exists(FileDir(id)));
            // A preview gives no edit id and no lock discovery, and it takes no lock on the
            // document.
            Assert.Null(prop.Element(Edit + "gedit"));
            Assert.Null(prop.Element(Dav + "lockdiscovery"));
            Assert.Empty(doc.Locks);
        }

        [Fact]
        public async Task DriveNotificationWritesNewerContentAndWatchesAgain()
        {
            (string id, _) = await Gedit();
            // Revision 2 is newer than revision 1, which GEDIT reported.
            EditInDrive(id, "2", "v2");
            JsonElement channel = Channels().Single();

            // The notification repeats the stored channel's id, resource id and token in the
            // headers; the resource state update marks a change.
            HttpResponse response = await Run("POST", "/GNotifications", new Dictionary<string, string>
            {
                ["X-Goog-Channel-ID"] = channel.GetProperty("Id").GetString(),
                ["X-Goog-Resource-ID"] = channel.GetProperty("ResourceId").GetString(),
                ["X-Goog-Resource-State"] = "update",
                ["X-Goog-Channel-Token"] = channel.GetProperty("Token").GetString(),
            });

            Assert.Equal(200, response.StatusCode);
            // The newer revision was written back to the document.
            Assert.Equal("v2", doc.Text);
            // There is still one channel, so the old watch was replaced rather than joined by a
            // new one; its Id is the new Etag and its token records revision 2.
            JsonElement renewed = Channels().Single();
            Assert.Equal(doc.Etag, renewed.GetProperty("Id").GetString());
            Assert.Contains("\"RevisionID\":\"2\"", renewed.GetProperty("Token").GetString());
        }

        [Fact]
        public async Task GunlockWritesNewerDriveContentUnlocksAndRemovesDriveFile()
        {
            (string id, string token) = await Gedit();
            EditInDrive(id, "2", "v2");

            // The client had revision 1 and Drive now has 2, so GUNLOCK writes v2 back before
            // unlocking.
            HttpResponse response = await Run("GUNLOCK", doc.Path, new Dictionary<string, string> { ["Lock-Token"] = "<opaquelocktoken:" + token + ">" }, Unlock("1"));

            Assert.Equal(204, response.StatusCode);
            Assert.Equal("v2", doc.Text);
            Assert.Empty(doc.Locks);
            // After the unlock, the Drive file's folder is gone.
            Assert.False(Directory.Exists(FileDir(id)));
        }

        [Fact]
        public async Task GunlockWritesDriveEditOfEmptyDocument()
        {
            // With empty content, the newer Drive revision must still be written back.
            doc.Content = new byte[0];
            (string id, string token) = await Gedit();
            EditInDrive(id, "2", "v2");

            HttpResponse response = await Run("GUNLOCK", doc.Path, new Dictionary<string, string> { ["Lock-Token"] = "<opaquelocktoken:" + token + ">" }, Unlock("1"));

            Assert.Equal(204, response.StatusCode);
            Assert.Equal("v2", doc.Text);
        }

        [Fact]
        public async Task GunlockAtHeadRevisionLeavesContentAsItIs()
        {
            (string id, string token) = await Gedit();

            // No revision exists after 1, so the client's revision is the head and nothing is
            // written.
            await Run("GUNLOCK", doc.Path, new Dictionary<string, string> { ["Lock-Token"] = "<opaquelocktoken:" + token + ">" }, Unlock("1"));

            Assert.Equal(0, doc.Writes);
            Assert.Empty(doc.Locks);
            Assert.False(Directory.Exists(FileDir(id)));
        }

        [Fact]
        public async Task GunlockWithoutLockTokenFailsWithBadRequest()
        {
            (string id, _) = await Gedit();

            // The DavException leaves Run uncaught; the lock and the Drive file stay in place.
            DavException error = await Assert.ThrowsAsync<DavException>(() => Run("GUNLOCK", doc.Path, body: Unlock("1")));

            Assert.Equal(DavStatus.BAD_REQUEST.Code, error.Code.Code);
            Assert.Single(doc.Locks);
            Assert.True(Directory.Exists(FileDir(id)));
        }

        [Fact]
        public async Task GremovepreviewRemovesPreview()
        {
            string id = Xml(await Run("GPREVIEW", doc.Path)).Element((XNamespace)"https://www.galsaza.com/gpreviewschema/" + "gpreview").Value;

            // Removing the preview needs no body or headers.
            HttpResponse response = await Run("GREMOVEPREVIEW", doc.Path);

            Assert.Equal(204, response.StatusCode);
            Assert.False(Directory.Exists(FileDir(id)));
        }

        [Fact]
        public async Task OptionsListsGsuiteMethods()
        {
            HttpResponse response = await Run("OPTIONS", doc.Path);

            // OPTIONS adds a GSUITE header that lists the four methods in this order.
            Assert.Equal("GEDIT, GUNLOCK, GPREVIEW, GREMOVEPREVIEW", response.Headers["GSUITE"].ToString());
        }
    }
}
