/*
 * Three storage choices numbered 0 to 2; an unset value defaults to Db.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4108
{
    public enum StorageType
    {
        Db,
        Ntfs,
        Blank
    }
}
