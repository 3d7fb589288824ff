using System;

namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4841
{
    /// <summary>  
    /// Hosting Environment  
    /// </summary>  
    public enum HostingEnvironment
    {
        /// <summary>  
        /// IIS  
        /// </summary>   
        IIS,
        /// <summary>  
        /// Listener  
        /// </summary> 
        Listener,
        /// <summary>
        /// .NET Core Web Application
        /// </summary>
        NetCore
    }

    /// <summary>  
    /// Authentication Storage  
    /// </summary>  
    public enum AuthenticationStorage
    {
        /// <summary>  
        /// Windows  
        /// </summary>   
        Windows,
        /// <summary>  
        /// Custom  
        /// </summary> 
        Custom
    }

    /// <summary>  
    /// Authentication Type  
    /// </summary>  
    [Flags]
    public enum AuthenticationType
    {
        /// <summary>  
        /// Basic  
        /// </summary>  
        Basic = 1,
        /// <summary>  
        /// Digest  
        /// </summary>  
        Digest = 2,
        /// <summary>  
        /// Ntlm  
        /// </summary>  
        Ntlm = 4,
        /// <summary>  
        /// Kerberos  
        /// </summary>  
        Kerberos = 8,
        /// <summary>  
        /// Msofba  
        /// </summary>  
        Msofba = 16,
        /// <summary>  
        /// Cookies  
        /// </summary>  
        Cookies = 32,
        /// <summary>  
        /// None  
        /// </summary>  
        None = 64
    }

    /// <summary>  
    /// Storage Type  
    /// </summary>  
    public enum StorageType
    {
        /// <summary>  
        /// SQL Server  
        /// </summary>   
        Db,
        /// <summary>  
        /// NTFS  
        /// </summary> 
        Ntfs,
        /// <summary>  
        /// Blank Project  
        /// </summary> 
        Blank
    }

    /// <summary>  
    /// AutoversionMode  
    /// </summary>  
    public enum AutoVersionMode
    {
        /// <summary>
        /// No auto-versioning.
        /// </summary>
        NoAutoVersioning,
                 
        /// <summary>
        /// The resource is automatically checked out before a method that changes  
        /// content or dead properties is executed.  
        /// It is checked back in when the method completes.  
        /// </summary>  
        CheckOutCheckIn,  
                 
        /// <summary>
        /// The resource is automatically checked out.  
        /// An exception is thrown if the resource to be checked out is locked,  
        /// because this table mode does not change the lock state.  
        /// </summary>  
        CheckOutUnlockedCheckIn,
                 
        /// <summary>
        /// The resource is automatically checked out.  
        /// When checked out, the resource remains checked out.  
        /// </summary>  
        CheckOut,
                 
        /// <summary>
        /// Automatic check-out occurs only if the resource is locked  
        /// by the session owner before a method that changes content  
        /// or dead properties is executed.  
        /// The lock is not subsequently released.  
        /// </summary>  
        LockedCheckOut
    }

    /// <summary>  
    /// Language Type  
    /// </summary>  
    public enum LanguageType
    {
        /// <summary>  
        /// C#  
        /// </summary>   
        CSharp = 0,
        /// <summary>  
        /// Visual Basic  
        /// </summary> 
        VisualBasic = 1
    }

    /// <summary>  
    /// Build Types  
    /// </summary>  
    public enum BuildType
    {
        /// <summary>  
        /// WebDAV Server  
        /// </summary> 
        Server = 0,
        /// <summary>  
        /// Sample Generator  
        /// </summary> 
        Wizard = 1
    }
}
