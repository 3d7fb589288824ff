/*
 * Plain enumerations of option values for language, hosting, build, auto-versioning, storage and
 * authentication, with no logic or shared state.
 */
using System;

namespace GalsaZa.WebDav.Server.SampleGenerator8_0_5039
{
    public enum LanguageType
    {
        CSharp,
        VisualBasic

    }

    public enum HostingEnvironment
    {
        IIS,
        Listener,
        NetCore
    }


    public enum BuildType
    {
        Server,
        Wizard
    }


    public enum AutoVersionMode
    {
        NoAutoVersioning,
        CheckOutCheckIn,
        CheckOutUnlockedCheckIn,
        CheckOut,
        LockedCheckOut
    }


    public enum StorageType
    {
        Db,
        Ntfs,
        Blank
    }


    /// <summary>
    /// Each member is a distinct bit, so schemes combine with bitwise OR, e.g. Basic | Ntlm is
    /// 0x05; None is its own bit 0x40, so a zero value means no member is set.
    /// </summary>
    [Flags]
    public enum AuthenticationType
    {
        Basic = 0x00000001,
        Digest = 0x00000002,
        Ntlm = 0x00000004,
        Kerberos = 0x00000008,
        Msofba = 0x00000010,
        Cookies = 0x00000020,
        None = 0x00000040
    }


    public enum AuthenticationStorage
    {
        Windows = 0,
        Custom = 1
    }

}
