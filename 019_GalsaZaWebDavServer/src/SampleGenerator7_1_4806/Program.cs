/*
 * Only enumerations with explicit values, naming choices of storage, hosting, authentication,
 * build, language and auto-versioning mode; nothing here reads them.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4806
{
    public enum StorageType
    {
        Db = 0,
        Ntfs = 1,
        Blank = 2
    }

    public enum HostingEnvironment
    {
        IIS = 0,
        Listener = 1,
        NetCore = 2
    }

    /// <summary>
    /// Each value is a distinct bit, so schemes combine with OR, e.g. Basic | Ntlm = 5; None is
    /// also a bit, 64, not zero.
    /// </summary>
    [System.Flags]
    public enum AuthenticationType
    {
        Basic = 1,
        Digest = 2,
        Ntlm = 4,
        Kerberos = 8,
        Msofba = 16,
        Cookies = 32,
        None = 64
    }

    public enum AuthenticationStorage
    {
        Windows = 0,
        Custom = 1
    }

    public enum BuildType
    {
        Server = 0,
        Wizard = 1
    }

    public enum LanguageType
    {
        CSharp = 0,
        VisualBasic = 1
    }

    public enum AutoVersionMode
    {
        NoAutoVersioning = 0,
        CheckOutCheckIn = 1,
        CheckOutUnlockedCheckIn = 2,
        CheckOut = 3,
        LockedCheckOut = 4
    }
}
