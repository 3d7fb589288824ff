using GalsaZa.WebDAV.Server.Results;

namespace GalsaZa.WebDAV.Server.Response
{
	/// <summary>
	/// Represents Conflict (409) response.
	/// </summary>
	public class ConflictResponse : WebDAVResponse
	{
		/// <summary>
		/// Creates new instance of this Class.
		/// </summary>
		public ConflictResponse() : base(409, "Conflict") { }
	}
}
