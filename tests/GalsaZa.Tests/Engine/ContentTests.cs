using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalsaZa.WebDAV.Server;
using Xunit;

namespace GalsaZa.Tests.Engine
{
    public class ContentTests
    {
        [Fact]
        public async Task Get_WholeRangeAndIfNoneMatch()
        {
            var whole = await Dav.Send(Dav.Tree(), "GET", "/docs/a.txt");
            Assert.Equal(200, whole.Response.StatusCode);
            Assert.Equal("hello world", whole.Response.Text);
            Assert.Equal("text/plain", whole.Response.HeaderMap["Content-Type"]);

            var part = await Dav.Send(Dav.Tree(), "GET", "/docs/a.txt", null, "Range", "bytes=6-");
            Assert.Equal(206, part.Response.StatusCode);
            Assert.Equal("world", part.Response.Text);
            Assert.Equal("bytes 6-10/11", part.Response.HeaderMap["Content-Range"]);

            var cached = await Dav.Send(Dav.Tree(), "GET", "/docs/a.txt", null, "If-None-Match", "\"a.txt-1\"");
            Assert.Equal(304, cached.Response.StatusCode);
            Assert.Equal("", cached.Response.Text);
        }

        [Fact]
        public async Task Head_GivesHeadersWithoutBody()
        {
            var ctx = await Dav.Send(Dav.Tree(), "HEAD", "/docs/a.txt");
            Assert.Equal(200, ctx.Response.StatusCode);
            Assert.Equal(11, ctx.Response.Length);
            Assert.Equal("", ctx.Response.Text);
        }

        [Fact]
        public async Task Put_CreatesNewFile_OverwritesAndResumesWithContentRange()
        {
            var root = Dav.Tree();
            var created = await Dav.Send(root, "PUT", "/docs/new.txt", "fresh", "Content-Type", "text/x-new");
            Assert.Equal(201, created.Response.StatusCode);
            var file = (MemFile)((MemFolder)root.Children[0]).Children[2];
            Assert.Equal(("new.txt", "fresh", "text/x-new"), (file.Name, file.Text, file.ContentType));

            var overwritten = await Dav.Send(root, "PUT", "/docs/new.txt", "again");
            Assert.Equal(200, overwritten.Response.StatusCode);
            Assert.Equal("again", file.Text);

            var resumed = await Dav.Send(root, "PUT", "/docs/new.txt", " and more", "Content-Range", "bytes 5-13/14");
            Assert.Equal(200, resumed.Response.StatusCode);
            Assert.Equal("again and more", file.Text);
        }

        [Fact]
        public async Task Put_OnExistingFileWithOverwriteF_Fails412()
        {
            var root = Dav.Tree();
            var ctx = await Dav.Send(root, "PUT", "/c.txt", "x", "Overwrite", "F");
            Assert.Equal(412, ctx.Response.StatusCode);
            Assert.Equal("sea", ((MemFile)root.Children[1]).Text);
        }

        [Fact]
        public async Task Post_MultipartUpload_StoresEachFilePartInTheFolder()
        {
            var root = Dav.Tree();
            string body = "--XyZ\r\nContent-Disposition: form-data; name=\"note\"\r\n\r\nignored\r\n" +
                "--XyZ\r\nContent-Disposition: form-data; name=\"file\"; filename=\"up.txt\"\r\nContent-Type: text/x-up\r\n\r\nuploaded\r\ndata\r\n--XyZ--\r\n";

            var ctx = await Dav.Send(root, "POST", "/docs/", body, "Content-Type", "multipart/form-data; boundary=XyZ");

            Assert.Equal(207, ctx.Response.StatusCode);
            var up = (MemFile)((MemFolder)root.Children[0]).Children.Find(c => c.Name == "up.txt");
            Assert.Equal("uploaded\r\ndata", up.Text);
            Assert.Equal("text/x-up", up.ContentType);
            Assert.Equal(3, ((MemFolder)root.Children[0]).Children.Count);

            // a network stream may hand the body over a few bytes at a time
            root = Dav.Tree();
            var request = new TrickleRequest { Method = "POST", Url = "/docs/", Type = "multipart/form-data; boundary=XyZ", Body = Encoding.UTF8.GetBytes(body) };
            await Dav.Send(new DavEngineAsync(), new TestContext(root, request));
            Assert.Equal("uploaded\r\ndata", ((MemFile)((MemFolder)root.Children[0]).Children.Find(c => c.Name == "up.txt")).Text);
        }

        private class TrickleRequest : TestRequest
        {
            private Stream input;
            public override Stream InputStream => input ??= new TrickleStream(Body);
        }

        private class TrickleStream : MemoryStream
        {
            public TrickleStream(byte[] body) : base(body) { }
            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 3));
            public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token) => Task.FromResult(Read(buffer, offset, count));
        }
    }
}
