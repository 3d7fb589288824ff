namespace GalsaZa.WebDav.Server.SampleGenerator8_0_5051
{
	/// <summary>
	/// Type of the add-in being built.
	/// </summary>
	public enum BuildType
	{
        /// <summary>
        /// Regular WebDAV Server add-in.
        /// </summary>
        Server,
        /// <summary>
        /// Wizard add-in
        /// </summary>
        Wizard,
    }
    
}
