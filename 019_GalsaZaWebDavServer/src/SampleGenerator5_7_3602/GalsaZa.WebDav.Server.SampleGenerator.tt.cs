using System;

namespace GalsaZa.WebDav.Server.SampleGenerator5_7_3602
{   
    /// <summary>
    /// The hosting environment of the generated server.
    /// </summary>
    public enum HostingEnvironment
    {
       /// <summary>
       /// Microsoft Internet Information Server.
       /// </summary>
       IIS,
       /// <summary>
       /// Microsoft .NET Framework 4.0 server.
       /// </summary>
       Listener,
       /// <summary>
       /// Microsoft .NET 6.0 server.
       /// </summary>
       NetCore
    }
    
    /// <summary>
    /// Programming language of the generated server.
    /// </summary>
    public enum LanguageType
    {
       /// <summary>
       /// C#
       /// </summary>
       CSharp,
       /// <summary>
       /// Visual Basic
       /// </summary>
       VisualBasic
    }
    
    /// <summary>
    /// Type of storage used for the generated server.
    /// </summary>
    public enum StorageType
    {
       /// <summary>
       /// Database.
       /// </summary>
       Db,
       /// <summary>
       /// Disk.
       /// </summary>
       Ntfs,
       /// <summary>
       /// No data store. Generated a framework .NET project to which you add your
       /// own data store.
       /// </summary>
       Blank
    }
    
    /// <summary>
    /// Type of authentication to use with the generated server.
    /// </summary>
    [Flags]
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
        /// Windows NTLM.
        /// </summary>
        Ntlm = 4,      
        /// <summary> 
        /// Windows Kerberos.
        /// </summary>
        Kerberos = 8,
        /// <summary>     
        /// Office Forms Based Authentication.
        /// </summary>
        Msofba = 16,
        /// <summary>
        /// Authenticates with cookies.
        /// </summary>
        Cookies = 32,
        /// <summary>
        /// Samples is created without authentication.
        /// </summary>
        None = 64
    }
    
    /// <summary>
    /// Type of an authentication credentials storage.
    /// </summary>
    public enum AuthenticationStorage
    {
        /// <summary>
        /// Windows authentication(local or active directory users server).
        /// </summary>
        Windows,
        /// <summary>
        /// Users name and passwords are stored in the server database.
        /// </summary>
        Custom
    }


    /// <summary>
    /// Defines auto versioning mode.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// Auto versioning is disabled.
        /// </summary>
        NoAutoVersioning,
        /// <summary>
        /// Checks out a file if it's checked in. Checks in a file if it's checked out.
        /// </summary>
        CheckOutCheckIn,
        /// <summary>
        /// Checks out an unlocked file if it's checked in. Checks in an unlocked file if it's checked out.
        /// </summary>
        CheckOutUnlockedCheckIn,
        /// <summary>
        /// Checks out a file if it's checked in. Does nothing if the file is checked out.
        /// </summary>
        CheckOut,
        /// <summary>
        /// Checks out a file and locks it if the file is checked in. Does nothing if the file is checked out.
        /// </summary>
        LockedCheckOut,
    }

    /// <summary>
    /// Type of generated output.
    /// </summary>
    public enum BuildType
    {
        /// <summary>
        /// Server generator type.
        /// </summary>
       Server,
        /// <summary>
        /// Wizard generator type.
        /// </summary>
        Wizard

    }
}
