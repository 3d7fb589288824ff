/*
 * Declares the option sets for storage back end, authentication store and schemes, auto-versioning
 * mode, code language, hosting environment and build type, each with explicit numeric values; the
 * file holds no logic.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator8_1_5257 {
    
    using System;
    
    public enum StorageType {
        
        Db = 0,
        
        Ntfs = 1,
        
        Blank = 2,
    }
    
    /// <summary>
    /// Authentication storages
    /// </summary>
    public enum AuthenticationStorage {
        
        Windows = 0,
        
        Custom = 1,
    }
    
    /// <summary>
    /// Authentication type
    /// </summary>
    [Flags()]
    public enum AuthenticationType {
        
        /// <summary>
        /// Each member is its own power of two, so schemes combine with bitwise OR; for example,
        /// Basic | Ntlm gives 5. None is bit 64 rather than zero, so a value of 0 matches no
        /// member.
        /// </summary>
        Basic = 1,
        
        Digest = 2,
        
        Ntlm = 4,
        
        Kerberos = 8,
        
        Msofba = 16,
        
        Cookies = 32,
        
        None = 64,
    }

    public enum AutoVersionMode {
        
        /// <summary>
        /// No versions are created.
        /// </summary>
        NoAutoVersioning = 0,
        
        CheckOutCheckIn = 1,
        
        CheckOutUnlockedCheckIn = 2,
        
        CheckOut = 3,
        
        LockedCheckOut = 4,
    }
    
    public enum LanguageType {
        
        CSharp = 0,
        
        VisualBasic = 1,
    }
    
    public enum HostingEnvironment {
        
        IIS = 0,
        
        Listener = 1,
        
        NetCore = 2,
    }
    
    public enum BuildType {
        
        Server = 0,
        
        Wizard = 1,
    }
}
