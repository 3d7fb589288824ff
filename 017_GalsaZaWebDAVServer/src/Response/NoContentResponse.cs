namespace GalsaZa.WebDAV.Server.Response
{
    /// <summary>
    /// Represents the response to the HTTP request indicating that the item no information.
    /// The status code of the response: 204 No Content.
    /// </summary>
    public class NoContentResponse : WebDAVResponse
    {
        /// <summary>
        /// Initializes a new instance of the NoContentResponse class.
        /// </summary>
        public NoContentResponse() : base(204, "No Content")
        {
        } 
    }  
}
