/*
 * Enumerations of the options a generation run is configured with: storage back end,
 * auto-versioning mode, authentication scheme, where credentials are kept, and whether hosting is
 * IIS or a listener.
 */
using Microsoft.Win32;

namespace GalsaZa.WebDav.Server.SampleGenerator
{
    public enum StorageType
    {
        Db = 0,
        Ntfs = 1,
        Blank = 2
    }

    public enum AutoVersionMode
    {
        NoAutoVersioning = 0,
        CheckOutCheckIn = 1,
        CheckOutUnlockedCheckIn = 2,
        CheckOut = 3,
        LockedCheckOut = 4
    }

    public enum AuthenticationType
    {
        None = 0,
        Basic = 1,
        Digest = 2,
        Ntlm = 3,
        Kerberos = 4
    }
    public enum HostingEnvironment
    {
        IIS = 0,
        Listener = 1
    }
    public enum AuthenticationStorage
    {
        Windows = 0,
        Custom = 1,
    }
}
