using System;
using System.Threading.Tasks;


namespace GalsaZa.Server.Extensibility
{
    /// <summary>
    /// Interface, implemented by all methods WebDAV, CalDav, CardDav and Search methods.
    /// </summary>
    /// <typeparam name="THierarchyItem">Type of item on which operation is performed.</typeparam>
    /// <seealso cref="IHierarchyItemBase"/>
    public interface IMethodHandler<THierarchyItem> 
        where THierarchyItem : IHierarchyItemBase
    {
        /// <summary>
        /// Processes WebDAV, CalDAV, CardDAV or Search request.
        /// </summary>
        /// <param name="context">Engine context will all methods and properties to process request.</param>
        /// <param name="item">Hierarchy item, which is result of request.</param>
        System.Threading.Tasks.Task ProcessRequestAsync(ContextAsync<THierarchyItem> context, THierarchyItem item);

        /// <summary>
        /// Check if item can be processed by this method.
        /// </summary>
        /// <param name="item">Hierarchy item, which is result of request.</param>
        /// <returns>true - this method can process the item, otherwise - false. </returns>
        bool AppliesTo(THierarchyItem item);

        /// <summary>
        /// Gets flag, which indicaes whether method should overwrite IsClientConnected value of Context.Response stream with its own buffering.
        /// Each method implementation should override this flag, to prevent or allow output buffering.
        /// By default this flag is set to true, which means that by default none of the methods uses server side buffering.
        /// </summary>
        bool EnableOutputBuffering
        {
            // The summary says the default is true, yet an interface has no default, so each
            // implementation must return the value it needs.
            get;
        }

        /// <summary>
        /// Gets a flag that, indicates that the debug log should be enabled for this method.
        /// </summary>
        bool EnableOutputDebugLogging
        {
            // Even when true, output bodies are logged only if the logger has debug enabled and
            // its LogFlags allow it.
            get;
        }

        /// <summary>
        /// Gets a flag that, indicates that the debug log should be enabled for this method.
        /// </summary>
        bool EnableInputDebugLogging
        {
            get;
        }

    }
}
