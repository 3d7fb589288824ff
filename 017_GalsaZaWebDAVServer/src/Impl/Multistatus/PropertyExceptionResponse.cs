using System;

namespace GalsaZa.WebDAV.Server.Impl.Multistatus
{
    /// <summary>
    /// Represents a response to a WebDAV method where the exception occurs a a property level.
    /// </summary>
    class PropertyExceptionResponse : ResponseBase
    {
        /// <summary>
        /// The dav exception.
        /// </summary>
        public DavException Exception { get; private set; }

        /// <summary>
        /// Property Name
        /// </summary>
        public PropertyName PropName { get; private set; }

        /// <summary>
        /// Initializes a new instance of ItemExceptionResponse.
        /// </summary>
        /// <param name="itemPath">The path of the item the exception occurred for.</param>
        /// <param name="responseDescription">Description of the response.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="propName">Property Name</param>
        public PropertyExceptionResponse(string itemPath, string responseDescription, DavException exception, PropertyName propName) : base(itemPath, responseDescription)
        {
            // Neither the exception nor the property name is checked for null.
            this.Exception = exception;
            this.PropName = propName;
        }
    }
}
