/*
 * Two enumerations whose members get implicit values counting up from zero.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2657
{


    public enum HostingEnvironment
    {
        IIS,
        Listener,
    }

    public enum StorageType
    {
        Db,
        Ntfs,
        Blank
    }
}
