namespace GalsaZa.WebDav.Server.SampleGenerator5_5_3491
{
    /// <summary>
    /// Hosting environment.
    /// </summary>
    public enum HostingEnvironment
    {
        /// <summary>
        /// Internet Information Server.
        /// </summary>
        IIS,
        /// <summary>
        /// Listener.
        /// </summary>
        Listener,
        /// <summary>
        /// .NET Core.
        /// </summary>
        NetCore
    }

    /// <summary>
    /// Built type.
    /// </summary>
    public enum BuildType
    {
        /// <summary>
        /// Server (standalone).
        /// </summary>
        Server,
        /// <summary>
        /// Wizard (FileExplorer.WebDAV).
        /// </summary>
        Wizard
    }

    /// <summary>
    /// Language type.
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// C#.
        /// </summary>
        CSharp,
        /// <summary>
        /// VB.
        /// </summary>
        VisualBasic
    }

    /// <summary>
    /// Authentication type.
    /// </summary>
    [System.Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// Basic.
        /// </summary>
        Basic = 1,
        /// <summary>
        /// Digest.
        /// </summary>
        Digest = 2,
        /// <summary>
        /// NTLM.
        /// </summary>
        Ntlm = 4,
        /// <summary>
        /// Kerberos.
        /// </summary>
        Kerberos = 8,
        /// <summary>
        /// MSOFBA.
        /// </summary>
        Msofba = 16,
        /// <summary>
        /// Cookies.
        /// </summary>
        Cookies = 32,
        /// <summary>
        /// None.
        /// </summary>
        None = 64,
    }

    /// <summary>
    /// Authentication storage.
    /// </summary>
    public enum AuthenticationStorage
    {
        /// <summary>
        /// Windows.
        /// </summary>
        Windows,
        /// <summary>
        /// Custom.
        /// </summary>
        Custom
    }

    /// <summary>
    /// Storage type.
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// SQL Server.
        /// </summary>
        Db,
        /// <summary>
        /// Local.
        /// </summary>
        Ntfs,
        /// <summary>
        /// Empty.
        /// </summary>
        Blank
    }

    /// <summary>
    /// Auto version mode.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// No auto-versioning.
        /// </summary>
        NoAutoVersioning,
        /// <summary>
        /// Checkout upon edit, checkin upon close.
        /// </summary>
        CheckOutCheckIn,
        /// <summary>
        /// Checkout upon edit if not locked, checkin upon close.
        /// </summary>
        CheckOutUnlockedCheckIn,
        /// <summary>
        /// Checkout upon edit and stay checked out.
        /// </summary>
        CheckOut,
        /// <summary>
        /// Checkout and lock upon edit if not locked, stay checked out.
        /// </summary>
        LockedCheckOut,
    }
}
