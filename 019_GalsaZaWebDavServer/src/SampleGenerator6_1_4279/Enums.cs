using System;

namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4279
{
    /// <summary>
    /// Where user credentials are stored.
    /// </summary>
    public enum AuthenticationStorage
    {
        Windows,
        Custom,
    }

    /// <summary>
    /// Authentication methods supported by the generated server.
    /// </summary>
    [Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// Each value is a distinct power of two, so methods can be combined with bitwise OR; a new
        /// method needs the next unused bit.
        /// </summary>
        Basic = 1,
        Digest = 2,
        Ntlm = 4,
        Kerberos = 8,
        Msofba = 16,
        Cookies = 32,
        /// <summary>
        /// None is 64 rather than zero, so it can be set alongside other methods, and
        /// default(AuthenticationType) is 0, which matches no named member.
        /// </summary>
        None = 64,
    }

    /// <summary>
    /// Automatic versioning mode.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// Values follow declaration order starting at zero, so reordering or inserting members
        /// changes the numbers of the members after them.
        /// </summary>
        NoAutoVersioning,
        CheckOutCheckIn,
        CheckOutUnlockedCheckIn,
        CheckOut,
        LockedCheckOut,
    }

    /// <summary>
    /// Kind of project being generated.
    /// </summary>
    public enum BuildType
    {
        Server,
        Wizard,
    }

    /// <summary>
    /// Hosting environment of the generated server.
    /// </summary>
    public enum HostingEnvironment
    {
        IIS,
        Listener,
        NetCore,
    }

    /// <summary>
    /// Language of the generated code.
    /// </summary>
    public enum LanguageType
    {
        CSharp,
        VisualBasic,
    }

    /// <summary>
    /// Storage back end of the generated server.
    /// </summary>
    public enum StorageType
    {
        Db,
        Ntfs,
        Blank,
    }
}
