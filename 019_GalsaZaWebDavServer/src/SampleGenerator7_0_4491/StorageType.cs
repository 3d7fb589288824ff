/*
 * Names three storage choices, Db, Ntfs and Blank, with values zero through two.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_0_4491
{
    public enum StorageType
    {
        Db = 0,
        Ntfs = 1,
        Blank = 2
    }
}
