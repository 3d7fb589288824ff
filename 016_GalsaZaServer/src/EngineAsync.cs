using System;
using System.Text;
using System.Threading.Tasks;
using GalsaZa.Server.Extensibility;


namespace GalsaZa.Server
{
    /// <summary>
    /// Base class that provides an external ISAPI-like interface for processing WebDAV, CalDav and CardDav Requests.  Intended
    /// for use inside custom HTTP modules in IIS as well as HTTP handlers.
    /// </summary>
    public abstract class EngineAsync<THierarchyItemAsync>
        where THierarchyItemAsync : IHierarchyItemBase
    {
        /// <summary>
        /// Adds a <see cref="GalsaZa.Server.Extensibility.IMethodHandler{THierarchyItem}"/> into the HandlerChainProvider's collection of <see cref="GalsaZa.Server.Extensibility.IMethodHandler{THierarchyItem}"/> references.
        /// </summary>
        /// <param name="method">The HTTP Request Method.</param>
        /// <param name="handler">The <see cref="GalsaZa.Server.Extensibility.IMethodHandler{THierarchyItemAsync}"/> instance to register for the given method.</param>
        /// <returns>null if there was no previous <see cref="GalsaZa.Server.Extensibility.IMethodHandler{THierarchyItemAsync}"/> registered, or the old <see cref="GalsaZa.Server.Extensibility.IMethodHandler{THierarchyItemAsync}"/> instance for the given method.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="method"/> or <paramref name="handler"/> are null.</exception>
        /// <exception cref="ArgumentException"><paramref name="method"/> is empty string.</exception>
        public abstract IMethodHandler<THierarchyItemAsync> RegisterMethodHandler(string method, IMethodHandler<THierarchyItemAsync> handler);

        /// <summary>
        /// When set to true, sets the Content-Length header.  Generally should be false in live
        /// environments, but useful to be enabled when testing with TracePlus.
        /// </summary>
        public bool CalculateContentLength 
        { 
            // Setting the header needs the full body length known in advance, which means holding
            // the output until it is complete.
            get; 
            set; 
        }

        /// <summary>
        /// Configure list of origins (domains) to allow through CORS policy.
        /// Value "*" allows all domains.
        /// Value "null" allows file system access.
        /// Multiple domains should be separated by space.
        /// For example: CorsAllowedFor = "localhost".
        /// </summary>
        public string CorsAllowedFor 
        { 
            // One space-separated string, for example "localhost otherhost"; "*" admits every
            // origin and "null" admits pages opened from the file system.
            get; 
            set; 
        }

        /// <summary>
        /// List of allowed domains for CORS. Do not set "*" or "" value. For debug only set to "null" to allow local files access.
        /// </summary>
        public String[] CorsAllowedForList
        {
            // Kept apart from CorsAllowedFor as individual entries; this list must not hold "*" or
            // an empty string, and "null" only for local debugging.
            get;
            set;
        }

        /// <summary>
        /// Specifies the base 64 encoded on GalsaZa license.  Set this property
        /// to enable data sync. 
        /// </summary>
        public string License 
        { 
            // A base64 string; the summary ties data sync to this value being set.
            get; 
            set; 
        }

        /// <summary>
        /// Configure if XML should be formatted. Defaults to false.
        /// </summary>
        public bool OutputXmlFormatting 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Gets or sets Content encoding while responding. Defaults to UTF-8.
        /// </summary>
        public Encoding ContentEncoding 
        { 
            // Has no initializer here, so the UTF-8 default rests on derived engines assigning it.
            get; 
            set; 
        }

        /// <summary>
        /// Lets the server generate full URIs.
        /// </summary>
        public bool UseFullUris 
        { 
            // This decides whether IHierarchyItemBase.Path holds a full or a relative path, so
            // items and URL handling must agree with it.
            get; 
            set; 
        }

        /// <summary>
        /// <see cref="ILogger"/> implementation which logs server intercation info. Default is null<see cref="ILogger"/> is not set.
        /// </summary>
        public ILogger Logger 
        { 
            // May stay null, so every logging call has to check for it first.
            get; 
            set; 
        }

        /// <summary>
        /// Whether to allow Office 12 versioning.
        /// </summary>
        public bool AllowOffice12Versioning 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Runs Engine as HTTP request processor.
        /// </summary>
        /// <param name="context">Context.</param>
        public abstract Task RunAsync(ContextAsync<THierarchyItemAsync> context);
    }
}
