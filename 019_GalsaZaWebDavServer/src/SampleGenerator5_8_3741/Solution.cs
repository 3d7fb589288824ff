using System;

namespace GalsaZa.WebDav.Server.SampleGenerator5_8_3741
{
    /// <summary>
    /// Authentication types.
    /// </summary>
    public enum AuthenticationStorage
    {
        /// <summary>
        /// Users stored in Windows.
        /// </summary>
        Windows,

        /// <summary>
        /// Any other data source.
        /// </summary>
        Custom
    }

    /// <summary>
    /// Flags that represent authentication types.
    /// </summary>
    [FlagsAttribute]
    public enum AuthenticationType
    {
        /// <summary>
        /// Use HTTP basic authentication.
        /// </summary>
        Basic = 1,
        /// <summary>
        /// Use HTTP digest authentication.
        /// </summary>
        Digest = 2,
        /// <summary>
        /// Use NTLM.
        /// </summary>
        Ntlm = 4,
        /// <summary>
        /// Use Kerberos.
        /// </summary>
        Kerberos = 8,
        /// <summary>
        /// Use NTLM with MSOFBA.
        /// </summary>
        Msofba = 16,
        /// <summary>
        /// Use session cooies.
        /// </summary>
        Cookies = 32,
        /// <summary>
        /// Disable authentication and allow anonymous access.
        /// </summary>
        None = 64,
    }

    /// <summary>
    /// Indicated auto versioning mode.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// No automatic versioning.
        /// </summary>
        NoAutoVersioning,
        /// <summary>
        /// Auto-check-out files on modification, auto-check-in after modification completes in both 
        /// DeltaV and non-DeltaV clients.
        /// </summary>
        CheckOutCheckIn,
        /// <summary>
        /// Auto-check-out files on modification, auto-check-in after modification completes only in 
        /// non-DeltaV clients. In DeltaV-compliant clients, auto-check-in does not happen but auto-
        /// checkout is still performed.
        /// </summary>
        CheckOutUnlockedCheckIn,
        /// <summary>
        /// Auto-check-out files on modification, no auto-check-in.
        /// </summary>
        CheckOut,
        /// <summary>
        /// Auto-check-out and lock files on modification, no auto-check-in.
        /// </summary>
        LockedCheckOut,
    }

    /// <summary>
    /// Driver type.
    /// </summary>
    public enum BuildType
    {
        /// <summary>
        /// Server and Wizard are the only build choices; an unset field of this type defaults to
        /// Server, the member with value 0.
        /// </summary>
        Server,
        /// <summary>
        /// Wizard has value 1, so any switch over BuildType that tests only for Server treats
        /// Wizard as the other case.
        /// </summary>
        Wizard,
    }

    /// <summary>
    /// Type of the host envindoment.
    /// </summary>
    public enum HostingEnvironment
    {
        /// <summary>
        /// IIS.
        /// </summary>
        IIS,

        /// <summary>
        /// Http Listener.
        /// </summary>
        Listener,

        /// <summary>
        /// .NET Core.
        /// </summary>
        NetCore,
    }

    /// <summary>
    /// Language in which the generated sample code is written.
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// C# output; as the first member it is the value 0 and so the default when no language is
        /// set.
        /// </summary>
        CSharp,

        /// <summary>
        /// Visual Basic output. Adding members after this one keeps the existing numeric values
        /// unchanged, while inserting one before it would shift VisualBasic and change any stored
        /// or compared value.
        /// </summary>
        VisualBasic,
    }

    /// <summary>
    /// Storage type.
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// Database.
        /// </summary>
        Db,

        /// <summary>
        /// File system (Wondows only).
        /// </summary>
        Ntfs,

        /// <summary>
        /// Interface without an implementation.
        /// </summary>
        Blank,
    }
}
