/*
 * Tests the IisRequest adapter by feeding it a request built the way a System.Web host builds one,
 * then checking the answer the engine writes back through AdapterHost's shared checks.
 * WorkerRequest supplies the verb, the Content-Type and Content-Length headers, a Depth header and
 * a preloaded body. SendAsync wraps WorkerRequest in an HttpContext and sets HttpContext.Current.
 * It then builds an IisContext around IisRequest and lets AdapterHost answer, so the reply lands
 * in a TestResponse instead of the discarded StringWriter.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using GalsaZa.Tests.Adapters;
using GalsaZa.Tests.Engine;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.Extensibility;
using Xunit;

namespace GalsaZa.Mono.Tests.Adapters
{
    public class IisRequestTests
    {
        /// <summary>A request as a System.Web host hands it over: application "/dav", page "docs/", a Depth header and a body.</summary>
        private class WorkerRequest : SimpleWorkerRequest
        {
            private readonly string method;
            /// <summary>
            /// Kept as UTF-8 bytes because both Content-Length and the preloaded body are taken
            /// from this array, so the length counts bytes, not characters; "é" counts 2.
            /// </summary>
            private readonly byte[] body;

            /// <summary>
            /// The base constructor gets application path "/dav", the temp folder as physical path,
            /// the page, query "x=1" and a throwaway writer; output the test checks goes to
            /// TestResponse.
            /// </summary>
            public WorkerRequest(string method, string page, string body) : base("/dav", Path.GetTempPath(), page, "x=1", new StringWriter())
            {
                this.method = method;
                this.body = Encoding.UTF8.GetBytes(body);
            }

            public override string GetHttpVerbName() => method;
            /// <summary>
            /// Only Content-Type and Content-Length are answered; every other known header reads as
            /// null.
            /// </summary>
            public override string GetKnownRequestHeader(int index) =>
                index == HeaderContentType ? "text/xml" : index == HeaderContentLength ? body.Length.ToString() : null;
            public override string[][] GetUnknownRequestHeaders() => new[] { new[] { "Depth", "1" } };
            public override byte[] GetPreloadedEntityBody() => body;
            /// <summary>
            /// Reporting the whole body as preloaded lets HttpRequest take it from
            /// GetPreloadedEntityBody alone.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() => true;
        }

        private class IisContext : GalsaZa.Server.ContextAsync<IHierarchyItem>
        {
            public readonly TestResponse Output = new TestResponse();
            /// <summary>
            /// Response is swapped for Output so the engine's reply is captured for the assertions.
            /// </summary>
            public IisContext(HttpRequest request) : base(new IisRequest(request), null) { Response = Output; }
            public override Task<IHierarchyItem> GetHierarchyItemAsync(string path) => AdapterHost.Find(path);
        }

        private static async Task<TestResponse> SendAsync(string method, string page, string body)
        {
            var http = new HttpContext(new WorkerRequest(method, page, body));
            // Set before the context is built and answered, so code reading HttpContext.Current
            // sees this request.
            HttpContext.Current = http;
            var context = new IisContext(http.Request);
            await AdapterHost.AnswerAsync(context);
            return context.Output;
        }

        [Fact]
        public async Task IisRequest_CarriesRequestToEngineAndAnswerBack()
        {
            TestResponse answer = await SendAsync("PROPFIND", "docs/", AdapterHost.PropfindBody);
            // Splitting at ';' keeps only the media type and drops parameters such as a charset.
            AdapterHost.CheckPropfindAnswer(answer.StatusCode, answer.HeaderMap["Content-Type"].Split(';')[0], answer.Text);

            // An empty body gives Content-Length "0"; the GET on c.txt must come back as
            // AdapterHost's expected refusal.
            TestResponse refusal = await SendAsync("GET", "c.txt", "");
            AdapterHost.CheckRefusal(refusal.StatusCode, refusal.Text);
        }
    }
}
