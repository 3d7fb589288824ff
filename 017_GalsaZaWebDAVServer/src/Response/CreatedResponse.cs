namespace GalsaZa.WebDAV.Server.Response
{
    /// <summary>
    /// Represents the response to the HTTP request indicating that the encapsulated item is successfully created.
    /// The status code of the response: 201 Created.
    /// </summary> 
    public class CreatedResponse : WebDAVResponse
    {
        /// <summary>
        /// Initializes a new instance of the CreatedResponse class.
        /// </summary>
        public CreatedResponse() : base(201, "Created")
        {
        }
    }
}
