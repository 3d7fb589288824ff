using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Server;
using GalsaZa.Server.Extensibility;
using GalsaZa.Tests.Engine;
using GalsaZa.WebDAV.Server;
using Xunit;

namespace GalsaZa.Tests.Adapters
{
    // What every host test's server does with a context, and what its client then checks.
    internal static class AdapterHost
    {
        public const string PropfindBody = "<?xml version=\"1.0\"?><propfind xmlns=\"DAV:\"><prop><getcontentlength/></prop></propfind>";

        private static readonly MemFolder Root = Dav.Tree();

        /// <summary>The test's items (the engine tests' tree), as a host context hands them out.</summary>
        public static Task<IHierarchyItem> Find(string path) => new TestContext(Root, null).GetHierarchyItemAsync(path);

        /// <summary>
        /// PROPFIND goes to the engine's built-in handler for the request's method (taken with
        /// RegisterMethodHandler and put back), behind the licence check, as the engine calls it;
        /// any other request goes to RunAsync, which checks the licence first.
        /// </summary>
        public static async Task AnswerAsync(ContextAsync<IHierarchyItem> context)
        {
            var engine = new DavEngineAsync();
            if (context.Request.HttpMethod != "PROPFIND")
            {
                await Assert.ThrowsAsync<InvalidLicenseException>(() => engine.RunAsync(context));
                return;
            }
            context.Engine = engine;
            IMethodHandler<IHierarchyItem> handler = engine.RegisterMethodHandler(context.Request.HttpMethod, new Placeholder());
            engine.RegisterMethodHandler(context.Request.HttpMethod, handler);
            string path = new Uri(new Uri("http://127.0.0.1"), context.Request.RawUrl).AbsolutePath;
            path = path.Substring(context.Request.ApplicationPath.TrimEnd('/').Length);
            await handler.ProcessRequestAsync(context, await Find(path));
        }

        /// <summary>
        /// PROPFIND Depth 1 of /dav/docs/ asking for getcontentlength: the answer lists docs' files
        /// under the application path with only that property; then GET gets the licence refusal.
        /// </summary>
        public static async Task CheckClientAsync(string appUrl)
        {
            using (var client = new HttpClient())
            {
                var propfind = new HttpRequestMessage(new HttpMethod("PROPFIND"), appUrl + "docs/?x=1");
                propfind.Headers.Add("Depth", "1");
                propfind.Content = new StringContent(PropfindBody, Encoding.UTF8, "text/xml");
                HttpResponseMessage answer = await client.SendAsync(propfind);
                CheckPropfindAnswer((int)answer.StatusCode, answer.Content.Headers.ContentType.MediaType, await answer.Content.ReadAsStringAsync());

                HttpResponseMessage refusal = await client.GetAsync(appUrl + "c.txt");
                CheckRefusal((int)refusal.StatusCode, await refusal.Content.ReadAsStringAsync());
            }
        }

        public static void CheckPropfindAnswer(int status, string contentType, string body)
        {
            Assert.Equal(207, status);
            Assert.EndsWith("xml", contentType);
            XElement a = XDocument.Parse(body).Response("/dav/docs/a.txt");
            Assert.Equal("11", a.Prop("getcontentlength"));
            Assert.Null(a.Prop("getlastmodified"));
            Assert.Equal("3", XDocument.Parse(body).Response("/dav/docs/b.txt").Prop("getcontentlength"));
        }

        public static void CheckRefusal(int status, string body)
        {
            Assert.Equal(500, status);
            Assert.Contains("Trial period has expired.", body);
        }

        public static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        private class Placeholder : IMethodHandler<IHierarchyItem>
        {
            public Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item) => throw new InvalidOperationException();
            public bool AppliesTo(IHierarchyItem item) => false;
            public bool EnableOutputBuffering => false;
            public bool EnableOutputDebugLogging => false;
            public bool EnableInputDebugLogging => false;
        }
    }
}
