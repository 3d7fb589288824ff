/*
 * Checks that the ASP.NET Core context adapter maps an HttpContext onto the library's request and
 * response objects. A PROPFIND request with a path base, query, header, charset and body is read
 * back through the request wrapper. Status, content type, length, headers and body written through
 * the response wrapper are then read from the HttpContext. Last, it checks that
 * BeforeResponseAsync runs once however many times it is ensured.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;
using GalsaZa.Server;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace GalsaZa.Tests.Server
{
    public class ContextCoreAsyncTests
    {
        private class Item : IHierarchyItemBase
        {
            public string Name => "a";
            public string Path => "/a";
            public System.DateTime Modified => default;
            public System.DateTime Created => default;
        }

        /// <summary>
        /// Counts BeforeResponseAsync calls; every path resolves to a new Item.
        /// </summary>
        private class CoreContext : ContextCoreAsync<Item>
        {
            public int BeforeResponseCalls;
            public CoreContext(HttpContext context) : base(context) { }
            public override Task<Item> GetHierarchyItemAsync(string path) => Task.FromResult(new Item());
            public override Task BeforeResponseAsync() { BeforeResponseCalls++; return Task.CompletedTask; }
        }

        [Fact]
        public async Task RequestAndResponseReachAspNetCore()
        {
            var http = new DefaultHttpContext();
            http.Request.Method = "PROPFIND";
            http.Request.Scheme = "http";
            http.Request.Host = new HostString("localhost", 8080);
            http.Request.PathBase = "/dav";
            http.Request.Path = "/folder/file.txt";
            http.Request.QueryString = new QueryString("?x=1");
            http.Request.Headers["Depth"] = "1";
            http.Request.ContentType = "text/xml; charset=utf-16";
            http.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes("<propfind/>"));
            // 11 is the byte length of "<propfind/>".
            http.Request.ContentLength = 11;
            http.Response.Body = new MemoryStream();

            var context = new CoreContext(http);
            RequestAsync request = context.Request;
            Assert.Equal("PROPFIND", request.HttpMethod);
            // RawUrl joins PathBase, Path and QueryString: /dav + /folder/file.txt + ?x=1.
            Assert.Equal("/dav/folder/file.txt?x=1", request.RawUrl);
            Assert.Equal("http://localhost:8080", request.UrlPrefix);
            Assert.Equal("/dav", request.ApplicationPath);
            // Header lookup ignores case: the header is set as Depth and read as depth.
            Assert.Equal("1", request.Headers["depth"]);
            // The charset utf-16 in the content type maps to Encoding.Unicode.
            Assert.Equal(Encoding.Unicode, request.ContentEncoding);
            Assert.Equal(11, request.ContentLength);
            Assert.Equal("<propfind/>", new StreamReader(request.InputStream).ReadToEnd());

            ResponseAsync response = context.Response;
            response.StatusCode = 207;
            response.ContentType = "application/xml";
            response.ContentLength = 4;
            response.AddHeader("DAV", "1");
            // A repeated value is kept once, so three AddHeader calls give "1, 2".
            response.AddHeader("DAV", "1");
            response.AddHeader("DAV", "2");
            await response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes("body"));

            Assert.Equal(207, http.Response.StatusCode);
            Assert.Equal("application/xml", http.Response.ContentType);
            Assert.Equal(4, http.Response.ContentLength);
            Assert.Equal("1, 2", http.Response.Headers["DAV"].ToString());
            Assert.Equal("body", Encoding.UTF8.GetString(((MemoryStream)http.Response.Body).ToArray()));

            // Even when called twice, BeforeResponseAsync runs only once.
            await context.EnsureBeforeResponseWasCalledAsync();
            await context.EnsureBeforeResponseWasCalledAsync();
            Assert.Equal(1, context.BeforeResponseCalls);
        }
    }
}
