/*
 * SetStatusAsync awaits the context's EnsureBeforeResponseWasCalledAsync before assigning the
 * numeric status code. AddHeader passes the header name and value on to the response.
 */
using GalsaZa.Server;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.Impl.Util
{
    internal static class DavResponseExtensions
    {
        public static async Task SetStatusAsync(this ContextAsync<IHierarchyItem> context, DavStatus status)
        {
            await context.EnsureBeforeResponseWasCalledAsync();
            context.Response.StatusCode = status.Code;
        }

        public static void AddHeader(this ResponseAsync response, string headerName, string headerValue)
        {
            response.AddHeader(headerName, headerValue);
        }
    }
}
