/*
 * Declares two enumerations of choices, one for hosting and one for storage.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2599
{
    public enum HostingEnvironment
    {
        IIS,
        Listener
    }

    public enum StorageType
    {
        Db,
        Ntfs,
        Blank
    }
}
