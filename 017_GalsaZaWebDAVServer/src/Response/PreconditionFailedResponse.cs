namespace GalsaZa.WebDAV.Server.Response
{
    /// <summary>
    /// Represents 412 Precondition Failed response.
    /// </summary>
    public class PreconditionFailedResponse : WebDAVResponse
    {
        /// <summary>
        /// Create new precondition failed response
        /// </summary>

        public PreconditionFailedResponse()
            : base(412, "Precondition Failed")
        {
        }

    }
}
