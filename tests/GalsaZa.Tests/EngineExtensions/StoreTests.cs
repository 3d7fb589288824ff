/*
 * xUnit tests for the store extensions, each run on a fresh StoreFolder of three text files
 * totalling 25 bytes under a 100-byte limit. They cover SEARCH by name pattern and by content with
 * paging, and sync-collection before and after changes. They also cover quota and Windows
 * attribute properties with a rejected oversized PUT, plus a chunked upload with its progress
 * report and cancellation.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Tests.Engine;
using Xunit;

namespace GalsaZa.Tests.EngineExtensions
{
    public class StoreTests
    {
        /// <summary>
        /// G is the namespace the upload-progress report and its properties use in these tests.
        /// </summary>
        private const string G = "galsaza", MS = "urn:schemas-microsoft-com:";

        private static (MemFolder root, StoreFolder store) Tree()
        {
            // The files go through StoreFolder.Add, logging tokens 1 to 3; their lengths of 12, 4
            // and 9 give the 25 bytes the quota test expects.
            var store = new StoreFolder("store", new StoreFile("note1.txt", "snow and ice"), new StoreFile("note2.txt", "rain"), new StoreFile("list.txt", "more snow"));
            return (new MemFolder("", store), store);
        }

        [Fact]
        public async Task Search_ByDisplayNameLikeAndByContent()
        {
            var (root, _) = Tree();
            var like = await Dav.Send(root, "SEARCH", "/store/", "<d:searchrequest xmlns:d='DAV:'><d:basicsearch><d:select><d:prop><d:displayname/></d:prop></d:select>" +
                "<d:where><d:like><d:prop><d:displayname/></d:prop><d:literal>note*</d:literal></d:like></d:where></d:basicsearch></d:searchrequest>");
            Assert.Equal(207, like.Response.StatusCode);
            // The name search uses an anchored wildcard, so both note files match and list.txt
            // does not.
            Assert.Equal(new[] { "note1.txt", "note2.txt" }, like.Response.Xml.Descendants(XName.Get("displayname", Dav.Ns)).Select(e => e.Value));

            var contains = await Dav.Send(root, "SEARCH", "/store/", "<d:searchrequest xmlns:d='DAV:'><d:basicsearch><d:select><d:prop><d:getcontentlength/></d:prop></d:select>" +
                "<d:where><d:contains>snow</d:contains></d:where><d:limit><d:offset>1</d:offset><d:nresults>5</d:nresults></d:limit></d:basicsearch></d:searchrequest>");
            Assert.Equal("9", contains.Response.Xml.Response("/store/list.txt").Prop("getcontentlength"));
            Assert.Single(contains.Response.Xml.Descendants(XName.Get("response", Dav.Ns)));
            // Offset 1 skips note1.txt, leaving list.txt as the single response, while total still
            // counts both matches.
            Assert.Equal("2", contains.Response.Xml.Root.Elements().First(e => e.Name.LocalName == "total").Value);
        }

        [Fact]
        public async Task SyncCollection_InitialThenChangesSinceToken()
        {
            var (root, store) = Tree();
            const string body = "<d:sync-collection xmlns:d='DAV:'><d:sync-token>{0}</d:sync-token><d:sync-level>1</d:sync-level><d:prop><d:getetag/><d:resource-id/></d:prop></d:sync-collection>";

            // An empty token at Depth 0 returns a full listing of the three Changed files, and the
            // new token is the log length.
            var initial = await Dav.Send(root, "REPORT", "/store/", string.Format(body, ""), "Depth", "0");
            Assert.Equal(207, initial.Response.StatusCode);
            Assert.Equal(3, initial.Response.Xml.Descendants(XName.Get("response", Dav.Ns)).Count());
            Assert.Equal("\"note1.txt-1\"", initial.Response.Xml.Response("/store/note1.txt").Prop("getetag"));
            string token = initial.Response.Xml.Root.Element(XName.Get("sync-token", Dav.Ns)).Value;
            Assert.Equal("3", token);

            // Children[1] is note2.txt. Removing it logs token 4 with ChangeType Deleted, and
            // adding new.txt logs token 5.
            store.Remove((StoreFile)store.Children[1]);
            store.Add(new StoreFile("new.txt", "x"));
            // The changes since token 3 are one deleted file and one new file.
            var changes = await Dav.Send(root, "REPORT", "/store/", string.Format(body, token));
            var doc = changes.Response.Xml;
            Assert.Equal(2, doc.Descendants(XName.Get("response", Dav.Ns)).Count());
            Assert.Equal("\"new.txt-1\"", doc.Response("/store/new.txt").Prop("getetag"));
            // A deleted file is reported with a 404 status rather than with its properties.
            Assert.Contains("404", doc.Response("/store/note2.txt").Element(XName.Get("status", Dav.Ns)).Value);
            Assert.Equal("5", doc.Root.Element(XName.Get("sync-token", Dav.Ns)).Value);

            // Depth 1 on sync-collection must be refused with 400.
            Assert.Equal(400, (await Dav.Send(root, "REPORT", "/store/", string.Format(body, ""), "Depth", "1")).Response.StatusCode);
        }

        [Fact]
        public async Task Quota_Properties_And507WhenTheUploadDoesNotFit_AndMicrosoftAttributes()
        {
            var (root, store) = Tree();
            var ctx = await Dav.Send(root, "PROPFIND", "/store/", "<d:propfind xmlns:d='DAV:' xmlns:z='" + MS + "'><d:prop><d:quota-used-bytes/><d:quota-available-bytes/>" +
                "<d:ishidden/><z:Win32FileAttributes/></d:prop></d:propfind>", "Depth", "1");
            var folder = ctx.Response.Xml.Response("/store/");
            Assert.Equal(("25", "75"), (folder.Prop("quota-used-bytes"), folder.Prop("quota-available-bytes")));
            Assert.Equal("1", folder.Prop("ishidden"));
            // Win32FileAttributes is eight hex digits: Directory (0x10) plus Hidden (0x02) gives
            // 00000012, and Hidden also sets ishidden to 1.
            Assert.Equal("00000012", folder.Prop("Win32FileAttributes", MS));
            Assert.Equal("00000020", ctx.Response.Xml.Response("/store/list.txt").Prop("Win32FileAttributes", MS));

            var patch = await Dav.Send(root, "PROPPATCH", "/store/list.txt", "<d:propertyupdate xmlns:d='DAV:' xmlns:z='" + MS + "'><d:set><d:prop><z:Win32FileAttributes>00000021</z:Win32FileAttributes></d:prop></d:set></d:propertyupdate>");
            Assert.Contains("200", patch.Response.Xml.Response("/store/list.txt").StatusOf("Win32FileAttributes", MS));
            // 00000021 parses back as Archive (0x20) plus ReadOnly (0x01).
            Assert.Equal(FileAttributes.Archive | FileAttributes.ReadOnly, ((StoreFile)store.Children[2]).Attributes);

            // 90 bytes replacing 9 grows usage by 81, more than the 75 free, so
            // StoreFile.WriteAsync throws before writing.
            var full = await Dav.Send(root, "PUT", "/store/list.txt", new string('x', 90));
            Assert.Equal(507, full.Response.StatusCode);
            // The response body carries the condition element passed to the exception.
            Assert.NotNull(full.Response.Xml.Root.Element(XName.Get("quota-not-exceeded", Dav.Ns)));
            Assert.Equal("more snow", ((StoreFile)store.Children[2]).Text);
        }

        [Fact]
        public async Task ResumableUpload_ChunksProgressReportAndCancel()
        {
            var (root, store) = Tree();
            // The first chunk creates big.bin with bytes 0 to 4 of a declared total of 10, so 201
            // is expected.
            Assert.Equal(201, (await Dav.Send(root, "PUT", "/store/big.bin", "hello", "Content-Range", "bytes 0-4/10")).Response.StatusCode);
            var big = (StoreFile)store.Children.Single(c => c.Name == "big.bin");
            var progress = await Dav.Send(root, "REPORT", "/store/big.bin", "<u:upload-progress xmlns:u='" + G + "'/>");
            Assert.Equal(207, progress.Response.StatusCode);
            var r = progress.Response.Xml.Response("/store/big.bin");
            Assert.Equal(("5", "10"), (r.Prop("bytes-uploaded", G), r.Prop("total-content-length", G)));
            // There has been one write so far, so LastChunkSaved has moved one minute past its
            // initial value.
            Assert.Equal("Mon, 06 May 2024 07:09:09 GMT", r.Prop("last-chunk-saved", G));

            // The second chunk starts at byte 5 and completes the file.
            await Dav.Send(root, "PUT", "/store/big.bin", "world", "Content-Range", "bytes 5-9/10");
            Assert.Equal("helloworld", big.Text);

            // CANCELUPLOAD reaches CancelUploadAsync, which flags the file and empties its
            // content.
            Assert.Equal(200, (await Dav.Send(root, "CANCELUPLOAD", "/store/big.bin")).Response.StatusCode);
            Assert.True(big.Cancelled);
            Assert.Empty(big.Data);
        }
    }
}
