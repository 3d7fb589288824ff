using System;
using System.Linq;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Core;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace GalsaZa.Tests.Adapters
{
    public class CoreContextTests
    {
        /// <summary>
        /// Both context classes resolve items through AdapterHost.Find, so the two tests run the
        /// identical exchange against different base classes.
        /// </summary>
        private class CoreContext : ContextCoreAsync<IHierarchyItem>
        {
            public CoreContext(HttpContext context) : base(context) { }
            public override Task<IHierarchyItem> GetHierarchyItemAsync(string path) => AdapterHost.Find(path);
        }

        private class OlderContext : DavContextCoreBaseAsync
        {
            public OlderContext(HttpContext context) : base(context) { }
            public override Task<IHierarchyItem> GetHierarchyItemAsync(string path) => AdapterHost.Find(path);
        }

        /// <summary>Kestrel on 127.0.0.1 with the application under "/dav" answers through the context.</summary>
        private static async Task ServeAsync(Func<HttpContext, ContextAsync<IHierarchyItem>> createContext)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            // Port 0 lets the operating system choose a free port. The bound address can only be
            // read from app.Urls after StartAsync.
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            await using (WebApplication app = builder.Build())
            {
                // UsePathBase moves "/dav" from the request path to the path base, which the
                // context sees as the application root.
                app.UsePathBase("/dav");
                app.Run(http => AdapterHost.AnswerAsync(createContext(http)));
                await app.StartAsync();
                await AdapterHost.CheckClientAsync(app.Urls.First() + "/dav/");
                await app.StopAsync();
            }
        }

        [Fact]
        public Task ContextCoreAsync_CarriesRequestToEngineAndAnswerToClient()
        {
            return ServeAsync(http => new CoreContext(http));
        }

        [Fact]
        public Task DavContextCoreBaseAsync_CarriesRequestToEngineAndAnswerToClient()
        {
            return ServeAsync(http => new OlderContext(http));
        }
    }
}
