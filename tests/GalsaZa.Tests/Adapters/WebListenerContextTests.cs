using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using Microsoft.Net.Http.Server;
using Xunit;

namespace GalsaZa.Tests.Adapters
{
    public class WebListenerContextTests
    {
        private class ListenerContext : ContextWebListenerAsync<IHierarchyItem>
        {
            public ListenerContext(RequestContext context, UrlPrefixCollection prefixes) : base(context, prefixes) { }
            public override Task<IHierarchyItem> GetHierarchyItemAsync(string path) => AdapterHost.Find(path);
        }

        [Fact]
        public async Task ContextWebListenerAsync_CarriesRequestToEngineAndAnswerToClient()
        {
            string root = "http://127.0.0.1:" + AdapterHost.FreePort() + "/";
            using (var listener = new Microsoft.Net.Http.Server.WebListener())
            {
                listener.Settings.UrlPrefixes.Add(root);
                // The same two prefixes as with HttpListener, so the context can find the "/dav/"
                // base.
                listener.Settings.UrlPrefixes.Add(root + "dav/");
                listener.Start();
                // The client is started before the first accept and awaited at the end, so its
                // failures surface.
                Task client = AdapterHost.CheckClientAsync(root + "dav/");
                for (int i = 0; i < 2; i++)
                {
                    // Disposing the RequestContext completes the response that the client waits
                    // for.
                    using (RequestContext request = await listener.AcceptAsync())
                    {
                        await AdapterHost.AnswerAsync(new ListenerContext(request, listener.Settings.UrlPrefixes));
                    }
                }
                await client;
            }
        }
    }
}
