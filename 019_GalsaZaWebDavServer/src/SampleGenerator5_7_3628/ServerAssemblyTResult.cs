using System;
using System.CodeDom;
using System.CodeDom.Compiler;

namespace GalsaZa.WebDav.Server.SampleGenerator5_7_3628
{
    /// <summary>
    /// Authentication storage.
    /// </summary>
    public enum AuthenticationStorage
    {
        /// <summary>
        /// Windows.
        /// </summary>
        Windows = 0,
        
        /// <summary>
        /// Custom.
        /// </summary>
        Custom = 1
    }

    /// <summary>
    /// Authentication type.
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
        /// NTLM.
        /// </summary>
        Ntlm = 4, 
        
        /// <summary>
        /// KERBEROS.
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
        None = 64
    }

    /// <summary>
    /// Auto versioning mode.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// NoAutoVersioning.
        /// </summary>
        NoAutoVersioning,
        
        /// <summary>
        /// CheckOutCheckIn.
        /// </summary>
        CheckOutCheckIn,
        
        /// <summary>
        /// CheckOutUnlockedCheckIn.
        /// </summary>
        CheckOutUnlockedCheckIn,
        
        /// <summary>
        /// CheckOut.
        /// </summary>
        CheckOut,
        
        /// <summary>
        /// LockedCheckOut.
        /// </summary>
        LockedCheckOut
    }

    /// <summary>
    /// Build type.
    /// </summary>
    public enum BuildType
    {
        /// <summary>
        /// Server.
        /// </summary>
        Server = 0, 
        
        /// <summary>
        /// Wizard.
        /// </summary>
        Wizard = 1
    }

    /// <summary>
    /// Hosting environment.
    /// </summary>
    public enum HostingEnvironment
    {
        /// <summary>
        /// IIS.
        /// </summary>
        IIS = 0, 
        
        /// <summary>
        /// Listener.
        /// </summary>
        Listener = 1, 
        
        /// <summary>
        /// .NET Core.
        /// </summary>
        NetCore = 2
    }

    /// <summary>
    /// Language type.
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// C#.
        /// </summary>
        CSharp = 0, 
        
        /// <summary>
        /// VB.
        /// </summary>
        VisualBasic = 1
    }

    /// <summary>
    /// Storage type.
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// DB.
        /// </summary>
        Db = 0,
        
        /// <summary>
        /// NTFS.
        /// </summary>
        Ntfs = 1,
        
        /// <summary>
        /// Blank.
        /// </summary>
        Blank = 2
    }
}
