/*
 * Declares the enums that settings choose from: authentication storage and kinds, language,
 * hosting, storage, auto-versioning mode and build type.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;

namespace GalsaZa.WebDav.Server.SampleGenerator5_7_3670
{
    public enum AuthenticationStorage
    {
        Windows = 0,
        Custom = 1,
    }

    public enum LanguageType
    {
        CSharp = 0,
        VisualBasic = 1,
    }

    /// <summary>
    /// Each value is its own bit, so kinds combine, for example Basic | Digest is 3.
    /// </summary>
    [Flags]
    public enum AuthenticationType
    {
        Basic = 1,
        Digest = 2,
        Ntlm = 4,
        Kerberos = 8,
        Msofba = 16,
        Cookies = 32,
        None = 64,
    }

    public enum HostingEnvironment
    {
        IIS = 0,
        Listener = 1,
        NetCore = 2,
    }

    public enum StorageType
    {
        Db = 0,
        Ntfs = 1,
        Blank = 2,
    }

    public enum AutoVersionMode
    {
        NoAutoVersioning = 0,
        CheckOutCheckIn = 1,
        CheckOutUnlockedCheckIn = 2,
        CheckOut = 3,
        LockedCheckOut = 4,
    }

    /// <summary>
    /// With no explicit values, Server is 0 and Wizard is 1.
    /// </summary>
    public enum BuildType { Server, Wizard }
}
