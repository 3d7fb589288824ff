using System.Threading.Tasks;

namespace GalsaZa.Server.Extensibility
{
    /// <summary>
    /// Method handler interface.
    /// </summary>
    public interface IMethodHandlerAsync<THierarchyItemAsync>
        where THierarchyItemAsync : IHierarchyItemBaseAsync
    {
        /// <summary>
        /// Process method call.
        /// </summary>
        /// <param name="context">Context containing item path for which the method is called and the raw http response.</param>
        /// <param name="item">WebDAV item (file or folder) for which method is called.</param>
        Task ProcessRequestAsync(ContextAsync<THierarchyItemAsync> context, THierarchyItemAsync item);

        /// <summary>
        /// Determines whether this method handler can process the specified request.
        /// </summary>
        /// <param name="item">WebDAV item to check if this method handler supports it.</param>
        /// <returns>True if this method handler supports the specified file or folder.</returns>
        bool AppliesTo(THierarchyItemAsync item);

        /// <summary>
		/// Indicates whether output stream buffering should be enabled for this method.
		/// </summary>
		bool EnableOutputBuffering {
            // Read-only, so each handler fixes its own buffering choice; buffering the whole
            // response suits small replies but holds large ones in memory until the method ends.
            get;
        }

        /// <summary>
		/// Gets a value that indicates whether a PUT, POST or PROPFIND request input content body logging is enabled.
		/// </summary>
		bool EnableInputDebugLogging {
            // Input logging records the request body, so a handler taking large uploads can return
            // false to keep big content out of the log.
            get;
        }

        /// <summary>
		/// Gets a value that indicates whether an HTTP request output content body logging is enabled.
		/// You can disable output logging for methods that stream partial content, like GET and HEAD.
		/// </summary>
		bool EnableOutputDebugLogging {
            // Returning false keeps large or partial streamed bodies, such as GET or HEAD ranges,
            // out of the log.
            get;
        }
    }
}
