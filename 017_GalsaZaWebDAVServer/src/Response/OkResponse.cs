namespace GalsaZa.WebDAV.Server.Response
{
    /// <summary>
    /// Represents the response to the HTTP request indicating that the item with a request is successfully executed.
    /// The status code of the response: 200 OK.
    /// </summary> 
    public class OkResponse : WebDAVResponse
    {
        /// <summary>
        /// Initializes a new instance of the OkResponse class.
        /// </summary>
        public OkResponse() : base(200, "OK")
        {
        }
    }
}
