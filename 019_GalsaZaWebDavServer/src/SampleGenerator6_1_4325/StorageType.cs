/*
 * Names three storage choices, numbered 0 to 2; Db is the zero default.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4325
{
    public enum StorageType
    {
        Db,
        Ntfs,
        Blank
    }
}
