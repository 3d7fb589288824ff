namespace GalsaZa.WebDAV.Server.Impl.Multistatus
{
    /// <summary>
    /// Represents a response to a WebDAV method.
    /// </summary>
    abstract class Response
    {
        private readonly string itemPath;
        private readonly string responseDescription;


        /// <summary>
        /// Initializes a new instance of Response.
        /// </summary>
        /// <param name="itemPath">The path of the item.</param>
        /// <param name="responseDescription">Description of the response</param>
        public Response(string itemPath, string responseDescription)
        {
            // The path is required; the description may be null.
            ArgumentUtil.CheckArgumentNotNull(itemPath, "itemPath");

            this.itemPath = itemPath;
            this.responseDescription = responseDescription;
        }

        /// <summary>
        /// Gets the path of the item this response applies to.
        /// </summary>
        public string ItemPath
        {
            get { return itemPath; }
        }

        /// <summary>
        /// Gets the response description.
        /// </summary>
        public string ResponseDescription
        {
            get { return responseDescription; }
        }
    }
}
