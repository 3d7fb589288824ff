/*
 * Declares the option sets for a WebDAV server sample, such as hosting, storage, language,
 * versioning and authentication, as plain enums.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4620
{
    public enum AuthenticationStorage
    {
        Windows, Custom
    }

    [System.Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// Each value is its own bit, so values combine bitwise, e.g. Basic | Ntlm gives 5; None is
        /// 64, not 0, so zero has no name.
        /// </summary>
        Basic = 1, Digest = 2, Ntlm = 4, Kerberos = 8, Msofba = 16, Cookies = 32, None = 64
    }

    public enum AutoVersionMode
    {
        NoAutoVersioning, CheckOutCheckIn, CheckOutUnlockedCheckIn, CheckOut, LockedCheckOut
    }

    public enum BuildType
    {
        Server, Wizard
    }

    public enum HostingEnvironment
    {
        IIS, Listener, NetCore
    }

    public enum LanguageType
    {
        CSharp, VisualBasic
    }

    public enum StorageType
    {
        Db, Ntfs, Blank
    }
}
