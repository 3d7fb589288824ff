/*
 * Declares three plain enumerations of choices (storage, auto-versioning and hosting) whose
 * members take implicit integer values counting up from zero.
 */
using GalsaZa.WebDav.Server.SampleGenerator4_5_2909;
using Microsoft.VisualStudio.TextTemplating;

namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2909
{
    public enum StorageType
    {
        /// <summary>
        /// Db is zero, so an unassigned StorageType defaults to it.
        /// </summary>
        Db,
        Ntfs,
        Blank
    }


    public enum AutoVersionMode
    {
        /// <summary>
        /// Being zero, this is the default AutoVersionMode value.
        /// </summary>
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

}
