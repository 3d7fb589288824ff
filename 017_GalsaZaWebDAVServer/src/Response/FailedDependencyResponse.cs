namespace GalsaZa.WebDAV.Server.Response
{
    /// <summary>
    /// Operation failed due to a failure of a preceding method.
    /// </summary>
    /// <include file='docs.xml' path='docs/class[@name="FailedDependencyResponse"]/*' />
    public class FailedDependencyResponse : WebDAVResponse
    {
        /// <summary>
        /// Creates Failed dependency response.
        /// </summary>
        public FailedDependencyResponse()
            : base((int)HttpStatusCode.FailedDependency, "Failed Dependency")
        {
        }
    }
}
