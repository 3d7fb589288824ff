/*
 * Checks that an engine run with no licence stops before any request handling. A recording handler
 * is registered for GET, a GET for /c.txt is sent through RunAsync, and the test expects an
 * InvalidLicenseException, a 500 status, the exception message in the response body, the same
 * exception stored on the context, and a handler that was never touched.
 */
using System;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.Server.Extensibility;
using GalsaZa.WebDAV.Server;
using Xunit;

namespace GalsaZa.Tests.Engine
{
    public class EngineRunTests
    {
        [Fact]
        public async Task RunAsync_WithoutLicence_RefusesWith500AndReachesNoHandler()
        {
            var engine = new DavEngineAsync();
            var handler = new RecordingHandler();
            Assert.NotNull(engine.RegisterMethodHandler("get", handler));
            var context = new TestContext(Dav.Tree(), new TestRequest { Method = "GET", Url = "/c.txt" });

            var ex = await Assert.ThrowsAsync<InvalidLicenseException>(() => engine.RunAsync(context));

            Assert.Equal(500, context.Response.StatusCode);
            // The exception message is looked for inside the response text, so the client sees the
            // same wording the caller catches.
            Assert.Contains(ex.Message, context.Response.Text);
            Assert.StartsWith("Trial period has expired.", ex.Message);
            Assert.Same(ex, context.Exception);
            Assert.False(handler.Called);
        }

        private class RecordingHandler : IMethodHandler<IHierarchyItem>
        {
            /// <summary>
            /// Set by both ProcessRequestAsync and AppliesTo, so the flag turns true as soon as the
            /// engine consults the handler in any way, not only when it runs it.
            /// </summary>
            public bool Called;
            public Task ProcessRequestAsync(ContextAsync<IHierarchyItem> context, IHierarchyItem item) { Called = true; return Task.CompletedTask; }
            public bool AppliesTo(IHierarchyItem item) { Called = true; return true; }
            public bool EnableOutputBuffering => true;
            public bool EnableOutputDebugLogging => true;
            public bool EnableInputDebugLogging => true;
        }
    }
}
