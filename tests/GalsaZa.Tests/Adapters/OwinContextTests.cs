using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using GalsaZa.WebDAV.Server;
using Microsoft.Owin;
using Xunit;

namespace GalsaZa.Tests.Adapters
{
    public class OwinContextTests
    {
        private class OwinDavContext : DavContextOwinBaseAsync
        {
            public OwinDavContext(IOwinContext context) : base(context) { }
            public override Task<IHierarchyItem> GetHierarchyItemAsync(string path) => AdapterHost.Find(path);
        }

        /// <summary>An OWIN request environment as a server hands it to the application; the server sends back what the application leaves in it.</summary>
        private static async Task<IDictionary<string, object>> SendAsync(string method, string path, string body, params string[] headers)
        {
            // Content-Length is the UTF-8 byte count, not the string length.
            byte[] content = Encoding.UTF8.GetBytes(body);
            // OWIN header names are matched without regard to case, as a server hands them over.
            var requestHeaders = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
            {
                ["Host"] = new[] { "127.0.0.1:8080" },
                ["Content-Length"] = new[] { content.Length.ToString() },
            };
            // The extra arguments are name/value pairs. An odd count throws
            // IndexOutOfRangeException.
            for (int i = 0; i < headers.Length; i += 2) requestHeaders[headers[i]] = new[] { headers[i + 1] };
            // No "owin.ResponseStatusCode" is put in, so the casts below fail with
            // KeyNotFoundException unless the context sets it.
            var environment = new Dictionary<string, object>
            {
                ["owin.RequestMethod"] = method,
                ["owin.RequestScheme"] = "http",
                ["owin.RequestPathBase"] = "/dav",
                ["owin.RequestPath"] = path,
                ["owin.RequestQueryString"] = "x=1",
                ["owin.RequestProtocol"] = "HTTP/1.1",
                ["owin.RequestHeaders"] = requestHeaders,
                ["owin.RequestBody"] = new MemoryStream(content),
                ["owin.ResponseHeaders"] = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase),
                ["owin.ResponseBody"] = new MemoryStream(),
            };
            await AdapterHost.AnswerAsync(new OwinDavContext(new OwinContext(environment)));
            // The answer is read back from the same dictionary the context wrote into.
            return environment;
        }

        private static string Body(IDictionary<string, object> environment) => Encoding.UTF8.GetString(((MemoryStream)environment["owin.ResponseBody"]).ToArray());

        [Fact]
        public async Task DavContextOwinBaseAsync_CarriesRequestToEngineAndAnswerToClient()
        {
            var answer = await SendAsync("PROPFIND", "/docs/", AdapterHost.PropfindBody, "Depth", "1", "Content-Type", "text/xml");
            var responseHeaders = (IDictionary<string, string[]>)answer["owin.ResponseHeaders"];
            // Parameters after ';', such as a charset, are dropped before the media type is
            // checked.
            AdapterHost.CheckPropfindAnswer((int)answer["owin.ResponseStatusCode"], responseHeaders["Content-Type"][0].Split(';')[0], Body(answer));
            // The PROPFIND answer is expected uncompressed.
            Assert.False(responseHeaders.ContainsKey("Content-Encoding"));

            // A GET with an empty body, checked as a refusal.
            var refusal = await SendAsync("GET", "/c.txt", "");
            AdapterHost.CheckRefusal((int)refusal["owin.ResponseStatusCode"], Body(refusal));
        }
    }
}
