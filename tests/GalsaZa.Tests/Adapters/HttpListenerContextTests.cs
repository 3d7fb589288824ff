using System;
using System.Net;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using Xunit;

namespace GalsaZa.Tests.Adapters
{
    public class HttpListenerContextTests
    {
        private class BridgeContext : ContextHttpListenerAsync<IHierarchyItem>
        {
            public BridgeContext(HttpListenerContext context, HttpListenerPrefixCollection prefixes) : base(context, prefixes) { }
            public override Task<IHierarchyItem> GetHierarchyItemAsync(string path) => AdapterHost.Find(path);
        }

        private class OlderContext : DavContextHttpListenerBaseAsync
        {
            public OlderContext(HttpListenerContext context, HttpListenerPrefixCollection prefixes) : base(context, prefixes) { }
            public override Task<IHierarchyItem> GetHierarchyItemAsync(string path) => AdapterHost.Find(path);
        }

        /// <summary>Listens on 127.0.0.1 under "/" and "/dav/" and answers the client's two requests through the context.</summary>
        private static async Task ServeAsync(Func<HttpListenerContext, HttpListenerPrefixCollection, ContextAsync<IHierarchyItem>> createContext)
        {
            // HttpListener needs a concrete port in its prefix, so a free one is found first.
            string root = "http://127.0.0.1:" + AdapterHost.FreePort() + "/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(root);
                // Both prefixes are registered, and the context gets the whole collection to work
                // out the application's base under "/dav/".
                listener.Prefixes.Add(root + "dav/");
                listener.Start();
                // The client runs concurrently and is awaited only after the loop, so the loop can
                // accept its requests.
                Task client = AdapterHost.CheckClientAsync(root + "dav/");
                // Exactly two requests are served, matching what CheckClientAsync sends. A
                // different count leaves either the client or this loop waiting.
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext http = await listener.GetContextAsync();
                    await AdapterHost.AnswerAsync(createContext(http, listener.Prefixes));
                    // Closing the response sends it. Without this the client would keep waiting.
                    http.Response.Close();
                }
                // Awaiting here surfaces the client's assertion failures.
                await client;
            }
        }

        [Fact]
        public Task ContextHttpListenerAsync_CarriesRequestToEngineAndAnswerToClient()
        {
            return ServeAsync((http, prefixes) => new BridgeContext(http, prefixes));
        }

        [Fact]
        public Task DavContextHttpListenerBaseAsync_CarriesRequestToEngineAndAnswerToClient()
        {
            return ServeAsync((http, prefixes) => new OlderContext(http, prefixes));
        }
    }
}
