namespace GalsaZa.WebDAV.Server.Response
{
    /// <summary>
    /// Represents the response to an HTTP request indicating that a method is incorrect.
    /// The status code of the response: 405 Method Not Allowed.
    /// </summary>
    public class NotAllowedResponse : WebDAVResponse
    {
        /// <summary>
        /// Initializes a new instance of the NotAllowedResponse class.
        /// </summary>
        public NotAllowedResponse() : base(405, "Method Not Allowed")
        {
        }
    }
}
