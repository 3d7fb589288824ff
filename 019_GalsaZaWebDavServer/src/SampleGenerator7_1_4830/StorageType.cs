/*
 * Three storage choices numbered in order; Db is zero and the default.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4830
{
    public enum StorageType
    {
        Db,
        Ntfs,
        Blank
    }
}
