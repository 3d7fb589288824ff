namespace GalsaZa.WebDav.Server.SampleGenerator5_7_3625
{
    /// <summary>
    /// With no explicit values, Windows is 0 and is the default for an unset field.
    /// </summary>
    public enum AuthenticationStorage
    {
        Windows,
        Custom,
    }

    /// <summary>
    /// Authentication type.
    /// </summary>
    [System.Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// Each member is a distinct single bit, so values can be combined with bitwise OR and
        /// tested with HasFlag; a new member needs the next unused power of two to keep from
        /// overlapping.
        /// </summary>
        Basic = 0x01,
        Digest = 0x02,
        Ntlm = 0x04,
        Kerberos = 0x08,
        Msofba = 0x10,
        Cookies = 0x20,
        /// <summary>
        /// None is its own bit rather than zero, so it can be set together with other flags.
        /// </summary>
        None = 0x40,
    }

    public enum AutoVersionMode
    {
        /// <summary>
        /// Disables Auto Versioning.
        /// </summary>
        NoAutoVersioning,

        CheckOutCheckIn,

        CheckOutUnlockedCheckIn,

        CheckOut,

        LockedCheckOut,
    }

    /// <summary>
    /// Determines project type.
    /// </summary>
    public enum BuildType
    {
        /// <summary>
        /// Build a server.
        /// </summary>
        Server,

        /// <summary>
        /// Build an installation wizard.
        /// </summary>
        Wizard
    }

    /// <summary>
    ///  Web Server Type.
    /// </summary>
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

    /// <summary>
    /// Storage type.
    /// </summary>
    public enum StorageType
    {
        Db,

        Ntfs,

        Blank
    }
}
