/*
 * Declares plain enums for authentication storage and types, auto-versioning mode, hosting
 * environment and storage type; only the authentication types can be combined as flags.
 */
#pragma warning disable 1591
namespace GalsaZa.WebDav.Server.SampleGenerator5_1_3304 {
public enum AuthenticationStorage {
    Windows,
    Custom
}
[System.Flags]
public enum AuthenticationType {
    Basic   = 1,
    Digest  = 2,
    Ntlm    = 4,
    Kerberos= 8,
    Msofba  = 0x10,
    Cookies = 0x20,
    /// <summary>
    /// None is its own bit rather than zero, so a value can carry it alongside other authentication
    /// types.
    /// </summary>
    None    = 0x40,
}
public enum AutoVersionMode {
    NoAutoVersioning,
    CheckOutCheckIn,
    CheckOutUnlockedCheckIn,
    CheckOut,
    LockedCheckOut
}
public enum HostingEnvironment {
    IIS,
    Listener
}
public enum StorageType {
    Db,
    Ntfs,
    Blank
}
}
