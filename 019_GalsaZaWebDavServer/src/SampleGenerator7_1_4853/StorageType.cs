namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4853
{
    /// <summary>
    /// The storage type.
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// Db is zero and so the default storage type.
        /// </summary>
        Db,
        Ntfs,
        Blank
    }
}
