using System;
using GalsaZa.Server.Extensibility;


namespace GalsaZa.Server
{
    /// <summary>
    /// Provides all of the information an instance of the <see cref="GalsaZa.Server.Extensibility.IMethodHandler{THierarchyItemAsync}"/> requires about the HTTP Request and Response.
    /// </summary>
    public abstract class ContextAsync<THierarchyItem> 
        where THierarchyItem : IHierarchyItemBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContextAsync{THierarchyItem}"/> class.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="response">The response.</param>
        public ContextAsync(RequestAsync request, ResponseAsync response)
        {
            // Neither argument is checked, so a null request or response is stored as given and
            // fails only when first used.
            Request = request;
            Response = response;
        }

        /// <summary>
        /// Gets or sets the request.
        /// </summary>
        /// <value>The request.</value>
        public RequestAsync Request 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Gets or sets the response.
        /// </summary>
        /// <value>The response.</value>
        public ResponseAsync Response 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Exception, occured while processing requst.
        /// </summary>
        public Exception Exception
        {
            // Stays null unless something stores the failure here; a null value is the only sign
            // of success this class offers.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets engine.
        /// </summary>
        /// <value>Engine.</value>
        public EngineAsync<THierarchyItem> Engine
        {
            // Not set by the constructor, so code reading Engine must expect null until the caller
            // assigns it.
            get;
            set;
        }

        /// <summary>
        /// Check if Hirearchy Item with specified path exists.
        /// </summary>
        /// <param name="path">Relative path to the Hierarchy Item.</param>
        /// <returns>Hierarchy item specified by path or null if it does not exist.</returns>
        public abstract System.Threading.Tasks.Task<THierarchyItem> GetHierarchyItemAsync(String path);

        /// <summary>
        /// Indicates if BeforeResponse() was already called on this context.
        /// </summary>
        private bool beforeResponseWasCalled = false;

        #region Before response

        /// <summary>
        /// Override this method to add any operations you'd like to perform before the response
        /// is sent to the client.
        /// </summary>
        public virtual async System.Threading.Tasks.Task BeforeResponseAsync()
        {
          
        }

        /// <summary>
        /// Gets whether BeforeResponse() was already called on this context.
        /// </summary>
        /// <returns>Whether BeforeResponse() was already called on this context.</returns>
        public async System.Threading.Tasks.Task EnsureBeforeResponseWasCalledAsync()
        {
            // This flag makes BeforeResponseAsync run at most once per context, however many code
            // paths ask for it before writing.
            if (beforeResponseWasCalled)
            {
                //Already called - Nothing to do.
                return;
            }
            else
            {
                // The flag is set before the await, so a second call made while the override is
                // still running returns at once instead of starting it again.
                beforeResponseWasCalled = true;
                // An exception thrown by the override still leaves the flag set, so a later call
                // does not retry it.
                await BeforeResponseAsync();

            }
        }

        #endregion
    }
}
