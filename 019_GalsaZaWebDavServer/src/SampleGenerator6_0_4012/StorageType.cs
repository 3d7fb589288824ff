/*
 * Lists three storage types; Db, listed first, is the default value 0.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4012 {
    public enum StorageType {
        Db,
        Ntfs,
        Blank,
    }
}
