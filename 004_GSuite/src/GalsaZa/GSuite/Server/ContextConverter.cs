using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using GSuite.Locking;

namespace GalsaZa.GSuite.Server
{
    /// <summary>
    /// Provides methods for converting contexts between <see cref="IHierarchyItemBase"/> and WebDAV hierarchy item types.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ContextConverter
    {
        /// <summary>
        /// Converts a WebDAV context to a context of <see cref="IHierarchyItemBase"/>.
        /// </summary>
        /// <param name="davContextBase">WebDAV context.</param>
        /// <returns>Context of <see cref="IHierarchyItemBase"/>.</returns>
        public static ContextAsync<IHierarchyItemBase> ConvertToGSuiteContext(ContextAsync<WebDAV.Server.IHierarchyItem> davContextBase)
        {
            // The wrapper keeps the original context and delegates item lookup and the
            // pre-response hook to it.
            return new GSuiteContext(davContextBase);
        }

        /// <summary>
        /// Converts a context of <see cref="IHierarchyItemBase"/> to a WebDAV context.
        /// </summary>
        /// <param name="contextBase">Context of <see cref="IHierarchyItemBase"/>.</param>
        /// <returns>WebDAV context.</returns>
        public static ContextAsync<WebDAV.Server.IHierarchyItem> ConvertToDavContext(ContextAsync<IHierarchyItemBase> contextBase)
        {
            // Each call builds a new wrapper with its own engine, so repeated conversions share no
            // engine state.
            return new DavContext(contextBase);
        }
    }
}
