using System;

namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4235
{
    /// <summary>
    /// Where user credentials are kept.
    /// </summary>
    public enum AuthenticationStorage
    {
        /// <summary>
        /// Explicit values keep stored or serialized settings stable if members are reordered.
        /// </summary>
        Windows = 0,
        Custom = 1,
    }

    /// <summary>
    /// Authentication schemes supported by the generated server.
    /// </summary>
    [Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// Each value is a distinct power of two, so several schemes can be combined with bitwise
        /// OR and tested with HasFlag; a new member needs the next unused bit (128).
        /// </summary>
        Basic = 1,
        Digest = 2,
        Ntlm = 4,
        Kerberos = 8,
        Msofba = 16,
        Cookies = 32,
        /// <summary>
        /// None has its own bit rather than zero, so it can be OR-ed with other schemes, and a zero
        /// value matches no named member.
        /// </summary>
        None = 64,
    }

    /// <summary>
    /// Automatic versioning mode.
    /// </summary>
    public enum AutoVersionMode
    {
        NoAutoVersioning = 0,
        CheckOutCheckIn = 1,
        CheckOutUnlockedCheckIn = 2,
        CheckOut = 3,
        LockedCheckOut = 4,
    }

    /// <summary>
    /// Kind of build produced.
    /// </summary>
    public enum BuildType
    {
        Server = 0,
        Wizard = 1,
    }

    /// <summary>
    /// Environment that hosts the generated server.
    /// </summary>
    public enum HostingEnvironment
    {
        IIS = 0,
        Listener = 1,
        NetCore = 2,
    }

    /// <summary>
    /// Language of the generated code.
    /// </summary>
    public enum LanguageType
    {
        CSharp = 0,
        VisualBasic = 1,
    }

    /// <summary>
    /// Storage backend of the generated server.
    /// </summary>
    public enum StorageType
    {
        Db = 0,
        Ntfs = 1,
        Blank = 2,
    }
}
