namespace GalsaZa.WebDAV.Server.Response
{
    /// <summary>
    /// Represents the response to the HTTP request regarding single property.
    /// </summary>
    public class PropResponse
    {
        /// <summary>
        /// Name and namespace are copied from the property when this is built, so later changes to
        /// that Property object do not show here.
        /// </summary>
        private string propName;
        private string propNamespace;
        private WebDAVResponse response;

        /// <summary>
        /// Initializes a new instance of the PropResponse class.
        /// </summary>
        /// <param name="prop">The property of the pop-up response.</param>
        /// <param name="response">The pop-up response to the HTTP request.</param>
        public PropResponse(Property prop, WebDAVResponse response)
        {
            // A null prop throws NullReferenceException here. The response is stored as given and
            // may be null.
            this.propName = prop.Name;
            this.propNamespace = prop.Namespace;
            this.response = response;
        }

        /// <summary>
        /// Gets the name of the property of the pop-up response.
        /// </summary>
        public string PropName
        {
            get { return propName;}
        }

        /// <summary>
        /// Gets the name of the namespace of the property of the pop-up response.
        /// </summary>
        public string PropNamespace
        {
            get { return propNamespace; }
        }

        /// <summary>
        /// Gets the response to an HTTP request.
        /// </summary>
        public WebDAVResponse Response
        {
            get { return response; }
        }
    }
}
