namespace GalsaZa.WebDAV.Server.Response
{
    /// <summary>
    /// Represents the response to the HTTP request indicating that the encapsulated item is locked.
    /// The status code of the response: 423 Locked.
    /// </summary>
    public class LockedResponse : WebDAVResponse
    {
        /// <summary>
        /// Initializes a new instance of the LockedResponse class.
        /// </summary>
        public LockedResponse() : base(423, "Locked")
        {
        }
    }    
}
