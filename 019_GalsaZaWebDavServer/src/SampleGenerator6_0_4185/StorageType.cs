/*
 * Three-member enumeration with implicit values; Db is zero, Ntfs one, Blank two.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_4185
{
    public enum StorageType
    {
        Db,
        Ntfs,
        Blank
    }
}
