using System;

namespace GalsaZa.WebDAV.Server.Impl.Multistatus
{
    /// <summary>
    /// Represents a response to a WebDAV method where the exception occurs at the item level.
    /// </summary>
    class ItemExceptionResponse : ResponseBase
    {
        /// <summary>
        /// The dav exception.
        /// </summary>
        public DavException Exception { get; private set; }


        /// <summary>
        /// Initializes a new instance of ItemExceptionResponse.
        /// </summary>
        /// <param name="itemPath">The path of the item the exception occurred for.</param>
        /// <param name="exception">The exception.</param>
        public ItemExceptionResponse(string itemPath, DavException exception) : base(itemPath, exception.Message)
        {
            // The base receives exception.Message as the description, so a null exception fails in
            // the base call before reaching this line.
            this.Exception = exception;
        }
    }
}
