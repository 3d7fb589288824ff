/*
 * Enumerations of generator choices: authentication storage and schemes, auto-versioning mode,
 * build type, hosting environment, language and storage.
 */
using System;

namespace GalsaZa.WebDav.Server.SampleGenerator6_0_3896;

public enum AuthenticationStorage
{
    Windows,
    Custom,
}

/// <summary>
/// Each scheme is a separate bit, so values combine, e.g. Basic | Digest is 0x3; None is its own
/// bit, 0x40, not zero.
/// </summary>
[Flags]
public enum AuthenticationType
{
    Basic = 0x1,
    Digest = 0x2,
    Ntlm = 0x4,
    Kerberos = 0x8,
    Msofba = 0x10,
    Cookies = 0x20,
    None = 0x40,
}

public enum AutoVersionMode
{
    NoAutoVersioning,
    CheckOutCheckIn,
    CheckOutUnlockedCheckIn,
    CheckOut,
    LockedCheckOut,
}

public enum BuildType
{
    Server,
    Wizard,
}

public enum HostingEnvironment
{
    IIS,
    Listener,
    NetCore,
}

public enum LanguageType
{
    CSharp,
    VisualBasic,
}

public enum StorageType
{
    Db,
    Ntfs,
    Blank,
}
