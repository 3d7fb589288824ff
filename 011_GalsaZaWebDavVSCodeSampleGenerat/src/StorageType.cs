namespace GalsaZa.WebDav.VSCode.SampleGenerator
{
    /// <summary>
    /// Storage backend type.
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// Db is zero, so an unset storage type falls back to Db.
        /// </summary>
        Db,
        Ntfs,
        Blank
    }
}
