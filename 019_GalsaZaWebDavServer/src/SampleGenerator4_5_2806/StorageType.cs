namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2806
{
    /// <summary>
    /// Determines the storage type of the repository.
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// The root of the repository is database.
        /// </summary>
        Db,

        /// <summary>
        /// The root of the repository is local file system folder.
        /// </summary>
        Ntfs,

        /// <summary>
        /// The root of the repository is blank.
        /// </summary>
        Blank
    }
}
