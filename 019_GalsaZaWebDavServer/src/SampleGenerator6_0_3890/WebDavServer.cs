/*
 * Declares only enumerations, plain value sets with no behavior, covering authentication,
 * versioning, build, hosting, language and storage choices.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator6_0_3890
{
    public enum AuthenticationStorage
    {
        Windows,
        Custom
    }

    /// <summary>
    /// Each member is a distinct power of two, so values combine bitwise, e.g. Basic | Ntlm gives
    /// 5.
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
        /// <summary>
        /// None is its own bit, 64, not zero, so it can be combined with other members.
        /// </summary>
        None = 64
    }

    public enum AutoVersionMode
    {
        NoAutoVersioning = 0,
        CheckOutCheckIn = 1,
        CheckOutUnlockedCheckIn = 2,
        CheckOut = 3,
        LockedCheckOut = 4
    }

    public enum BuildType
    {
        Server,
        Wizard
    }

    public enum HostingEnvironment
    {
        IIS,
        Listener,
        NetCore
    }

    public enum LanguageType
    {
        CSharp,
        VisualBasic
    }

    public enum StorageType
    {
        Db,
        Ntfs,
        Blank
    }
}
