namespace GalsaZa.WebDAV.Server.Response
{
    /// <summary>
    /// Access Deneid Response.
    /// </summary>
    public class AccessDeniedResponse : WebDAVResponse
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public AccessDeniedResponse()
            : base((int) HttpStatusCode.Unauthorized, "Access Denied")
        {           
        }
    }
}
