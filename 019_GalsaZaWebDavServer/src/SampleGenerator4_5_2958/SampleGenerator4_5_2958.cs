/*
 * Defines plain option enumerations for auto-versioning, hosting and storage.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2958
{
    /// <summary>
    /// Members number implicitly from zero in order, so reordering changes their values.
    /// </summary>
    public enum AutoVersionMode
    {
        NoAutoVersioning,
        CheckOutCheckIn,
        CheckOutUnlockedCheckIn,
        CheckOut,
        LockedCheckOut
    }
    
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
