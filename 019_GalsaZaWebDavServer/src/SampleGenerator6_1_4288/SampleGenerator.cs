using System;

namespace GalsaZa.WebDav.Server.SampleGenerator6_1_4288
{
    #region Enums


    /// <summary>
    /// Autoversioning modes definition.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// Autoversioning is disabled, files are always writable.
        /// </summary>
        NoAutoVersioning,
        /// <summary>
        /// Versions are created by PUT, LOCK, UNLOCK methods. Files are writable only after CHECKOUT method execution.
        /// </summary>
        CheckOutCheckIn,
        /// <summary>
        /// Versions are created by PUT and UNLOCK methods. Files are writable only after CHECKOUT method execution.
        /// </summary>
        CheckOutUnlockedCheckIn,
        /// <summary>
        /// Files are writable only after CHECKOUT method execution.
        /// </summary>
        CheckOut,
        /// <summary>
        /// Files are always writable, but must be locked before writing.
        /// </summary>
        LockedCheckOut
    }


    /// <summary>
    /// Storages enumeration.
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// Data is stored in database
        /// </summary>
        Db,

        /// <summary>
        /// Data is stored on NTFS (Windows file system).
        /// </summary>
        Ntfs,

        /// <summary>
        /// No storage.
        /// </summary>
        Blank
    }


    /// <summary>
    /// Authentication type that will be used in web.config/app.config.
    /// </summary>
    [Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// Basic authentication.
        /// </summary>
        Basic = 0x1,
        /// <summary>
        /// Digest authentication.
        /// </summary>
        Digest = 0x2,
        /// <summary>
        /// NTLM authentication.
        /// </summary>
        Ntlm = 0x4,
        /// <summary>
        /// Kerberos authentication.
        /// </summary>
        Kerberos = 0x8,
        /// <summary>
        /// Microsoft Office forms based authentication.
        /// </summary>
        Msofba = 0x10,
        /// <summary>
        /// Forms based authentication.
        /// </summary>
        Cookies = 0x20,
        /// <summary>
        /// No authentication, anonymous access.
        /// </summary>
        None = 0x40
    }


    /// <summary>
    /// Selects where users' credentials are stored.
    /// </summary>
    public enum AuthenticationStorage
    {
        /// <summary>
        /// Use Windows accounts storage.
        /// </summary>
        Windows,
        /// <summary>
        /// Use custom accounts storage.
        /// </summary>
        Custom
    }


    /// <summary>
    /// Programming language types.
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// C#.
        /// </summary>
        CSharp,
        /// <summary>
        /// Visual Basic.
        /// </summary>
        VisualBasic
    }


    /// <summary>
    /// Application build types.
    /// </summary>
    public enum BuildType
    {
        /// <summary>
        /// WebDAV server.
        /// </summary>
        Server,
        /// <summary>
        /// Wizard.
        /// </summary>
        Wizard
    }


    /// <summary>
    /// Supported hosting environments.
    /// </summary>
    public enum HostingEnvironment
    {
        /// <summary>
        /// ASP.NET.
        /// </summary>
        IIS,
        /// <summary>
        /// WebDAV server listener.
        /// </summary>
        Listener,
        /// <summary>
        /// ASP.NET Core.
        /// </summary>
        NetCore
    }

    #endregion
}
