using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using System.Threading.Tasks;

namespace GSuite.Locking {


    /// <summary>
    /// Extension methods for <see cref="ContextAsync"/>.
    /// </summary>
    internal static class ResponseStatusExtensions {

        /// <summary>
        /// Ensures that response was sent to the client before update the response status code.
        /// If <see cref="ContextAsync.BeforeResponse"/> is not called, the response headers is not 
        /// sent to the server and we can continue updating the response.
        /// </summary>
        /// <param name="context"><see cref="ContextAsync"/> instance.</param>
        /// <param name="status"><see cref="DavStatus"/> instance.</param>
        public static async Task SetStatusAsync(this ContextAsync<IHierarchyItem> context, DavStatus status) {
            // The pre-response step has to finish before the status is written, so the status is
            // set after it rather than being overwritten or arriving too late.
            await context.EnsureBeforeResponseWasCalledAsync();
            context.Response.StatusCode = status.Code;
        }


        /// <summary>
        /// Thin wrapper so callers can add a single header through the same extension style as the
        /// status helper.
        /// </summary>
        public static void AddResponseHeader(this ResponseAsync response, string key, string value) {
            response.AddHeader(key, value);
        }
    }
}
