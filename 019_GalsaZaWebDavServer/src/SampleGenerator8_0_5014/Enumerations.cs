/*
 * Declares the option sets for a WebDAV server sample generator: authentication, auto-versioning,
 * language, build type, storage and hosting.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator8_0_5014 
{
    /// <summary>
    /// Windows is the zero default.
    /// </summary>
    public enum AuthenticationStorage { Windows, Custom }
    
    /// <summary>
    /// Authentication type to use.
    /// </summary>
    [System.Flags]
    public enum AuthenticationType { Basic = 1, Digest = 2, Ntlm = 4, Kerberos = 8, Msofba = 16, Cookies = 32, None = 64 }

    /// <summary>
    /// Defines the auto-versioning type to use.
    /// </summary>
    public enum AutoVersionMode 
    {
        /// <summary>
        /// Each mode has an explicit value from 0 to 4, so its number stays the same if members are
        /// reordered.
        /// </summary>
        NoAutoVersioning = 0, 
        CheckOutCheckIn = 1, 
        CheckOutUnlockedCheckIn = 2, 
        CheckOut = 3, 
        LockedCheckOut = 4
    }

    public enum LanguageType { CSharp, VisualBasic }

    public enum BuildType { Server, Wizard }

    public enum StorageType { Db, Ntfs, Blank }

    public enum HostingEnvironment { IIS, Listener, NetCore }
}
