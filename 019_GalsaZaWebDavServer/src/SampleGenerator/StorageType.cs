namespace GalsaZa.WebDav.Server.SampleGenerator
{
    /// <summary>
    /// How to store files and properties.
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// Store in the database.
        /// </summary>
        Db,

        /// <summary>
        /// Store on the file system.
        /// </summary>
        Ntfs,

        /// <summary>
        /// Blank storage.
        /// </summary>
        Blank,
    }
}
