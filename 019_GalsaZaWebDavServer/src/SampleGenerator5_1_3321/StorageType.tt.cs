/*
 * Three storage kinds, implicitly numbered Db 0, Ntfs 1, Blank 2.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator5_1_3321
{
    public enum StorageType
    {

        Db,

        Ntfs,

        Blank
    }
}
