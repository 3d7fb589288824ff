namespace GalsaZa.WebDAV.Server.Response
{
    /// <summary>
    /// Internal server error response.
    /// </summary>
    /// <include file='docs.xml' path='docs/class[@name="WebDAVResponse"]/*' />
    public class ServerErrorResponse : WebDAVResponse
    {
        /// <summary>
        /// Creates server error response.
        /// </summary>
        public ServerErrorResponse() : base((int)HttpStatusCode.InternalServerError, "Internal server error")
        {
        }
    }
}
