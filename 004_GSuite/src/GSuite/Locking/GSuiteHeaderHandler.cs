using System;
using System.Threading.Tasks;
using GalsaZa.Server.Extensibility;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server;
using GalsaZa.GSuite.Server;

namespace GSuite.Locking
{
    /// <summary>
    /// Adds GSuite headers to the response.
    /// </summary>
    class GSuiteHeaderHandler : IMethodHandler<IHierarchyItemBase>
    {
        
        /// <summary>
        /// Returning true lets this handler answer for every item, so the capability header is
        /// advertised at any path.
        /// </summary>
        public bool AppliesTo(IHierarchyItemBase item)
        {
            return true; 
        }

        /// <summary>
        /// Gets value inficating that output buffering is enabled.
        /// </summary>
        public virtual bool EnableOutputBuffering
        {
            get { return true; }
        }

        /// <summary>
        /// Gets value inficating that output debug logging is enabled.
        /// </summary>
        public virtual bool EnableOutputDebugLogging
        {
            get { return true; }
        }

        /// <summary>
        /// Gets value inficating that input debug logging is enabled.
        /// </summary>
        public virtual bool EnableInputDebugLogging
        {
            get { return true; }
        }

        /// <summary>
        /// The status is set through a converted WebDAV context because the status helper takes the
        /// WebDAV item type.
        /// </summary>
        public async Task ProcessRequestAsync(ContextAsync<IHierarchyItemBase> context, IHierarchyItemBase item)
        {            
            // Setting response status.
            await ResponseStatusExtensions.SetStatusAsync(ContextConverter.ConvertToDavContext(context), DavStatus.OK);
            // The header value lists the extra verbs the client may send; keep it in step with the
            // handlers that are registered.
            context.Response.AddHeader("GSUITE", "GEDIT, GUNLOCK, GPREVIEW, GREMOVEPREVIEW");
        }
    }
}
