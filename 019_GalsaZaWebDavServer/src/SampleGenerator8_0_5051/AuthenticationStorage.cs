namespace GalsaZa.WebDav.Server.SampleGenerator8_0_5051
{
	
	
	/// <summary>
	/// Where user credentials is stored.
	/// </summary>
	public enum AuthenticationStorage
	{
	    /// <summary>
	    /// Authentication against Windows accounts.
	    /// </summary>
	    Windows,
	    /// <summary>
	    /// Authentication against user accounts stored in a database or another storage.
	    /// </summary>
	    Custom,
    }

}
