// TestContext: IisRequest calls TestContext.IsTestRun() and TestContext.InputStream(), which the
// first commit defines nowhere; written here from those two calls. A test run is one whose host
// has put the request body, as a Stream, into the AppDomain data slot "GalsaZa.TestInputStream":
// IisRequest then reads the body from that stream instead of the hosting server's.
using System;
using System.IO;

namespace GalsaZa.WebDAV.Server.Extensibility
{
    internal static class TestContext
    {
        private const string InputStreamSlot = "GalsaZa.TestInputStream";

        internal static bool IsTestRun()
        {
            return InputStream() != null;
        }

        internal static Stream InputStream()
        {
            return AppDomain.CurrentDomain.GetData(InputStreamSlot) as Stream;
        }
    }
}
