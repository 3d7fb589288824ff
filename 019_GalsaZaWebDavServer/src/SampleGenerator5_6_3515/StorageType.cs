namespace GalsaZa.WebDav.Server.SampleGenerator5_6_3515
{
    /// <summary>
    /// Storage type.
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// Db is zero and so is the default; reordering changes the numbers of later members.
        /// </summary>
        Db,
        Ntfs,
        Blank,
    }
}
