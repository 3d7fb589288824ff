namespace GalsaZa.WebDav.Server.SampleGenerator8_0_5051
{
	/// <summary>
	/// Storage type.
	/// </summary>
	public enum StorageType
	{
        /// <summary>
        /// Microsoft SQL Server database with FILESTREAM enabled.
        /// </summary>
        Db,
        /// <summary>
        /// NTFS file system.
        /// </summary>
        Ntfs,
        /// <summary>
        /// Blank addin.
        /// </summary>
        Blank
    }
    
}
