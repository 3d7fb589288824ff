/*
 * Storage choices; Db is 0, so an unset value defaults to it.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator4_5_3024
{
    public enum StorageType
    {
        Db,
        Ntfs,
        Blank,
    }
}
