using System;
using System.IO;

namespace GalsaZa.WebDav.Server.SampleGenerator4_5_3120
{
    /// <summary>
    /// Authentication type to generate WebDAV specific ASP.NET handler for.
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
        /// Windows NTLM authentication.
        /// </summary>
        Ntlm = 0x4,
        /// <summary>
        /// Kerberos authentication.
        /// </summary>
        Kerberos = 0x8,
        /// <summary>
        /// Microsoft Office form based authentication.
        /// </summary>
        Msofba = 0x10,
        /// <summary>
        /// Authentication based on cookie issued by another web site.
        /// </summary>
        Cookies = 0x20,
        /// <summary>
        /// Do not use this option. Intended for programmatic use only.
        /// </summary>
        None = 0x40
    }

    /// <summary>
    /// Auto versioning mode for the GalsaZa WebDAV Server.
    /// </summary>
    /// <remarks>
    /// <para>Note that if the file is versioned (checked-in state), it will need to be checked out again to make changes and save to server.</para>
    /// <para><b>NoAutoVersioning</b> - Auto versioning is disabled.</para>
    /// <para><b>CheckOutCheckIn</b> - Checks file our before applying modifications and checks file in 
    /// after modifications were applied and connection WebDAV session released.</para>
    /// <para><b>CheckOutUnlockedCheckIn</b> - Checks file our before applying modifications and checks file in after the modifications 
    /// were applied and no other application have file locked.</para>
    /// <para><b>CheckOut</b> - Checks file our before appluing modifications, but does not check in, user needs to check file in manually.</para>
    /// <para><b>LockedCheckOut</b> - Checks out file and locks it until user checks it in manually. Note that this is not the same 
    /// as Microsoft WebDAV version. Microsoft WebDAV checks out file at lock time. That is, if unversioned file is locked, 
    /// Microsoft WebDAV checks out this file as well, while the GalsaZa WebDAV checks out the file on file first GET or PUT WebDAV requests.</para>
    /// <para><b>CheckOut</b> mode is not intended for production systems as it keeps files checked out forever, this mode can be used
    /// mostly for testing purpuses.</para>
    /// </remarks>
    public enum AutoVersionMode : int
    {
        /// <summary>
        /// Versiong is disabled.
        /// </summary>
        NoAutoVersioning = 0,

        /// <summary>
        /// Check file our at first GET or PUT request, then check the file in after HTTP connection is closed 
        /// and application released WebDAV session.
        /// </summary>
        CheckOutCheckIn = 1,

        /// <summary>
        /// Check file our at first GET or PUT request, then check the file in after HTTP connection is closed 
        /// and application released WebDAV session. If someone else had WebDAV session open for this item at check-in time, 
        /// undo check out and restore the previously checked-out version.
        /// </summary>
        CheckOutUnlockedCheckIn = 2,

        /// <summary>
        /// Check file our at first GET or PUT request. Do not check the file in.
        /// </summary>
        CheckOut = 3,

        /// <summary>
        /// Check file our at first GET or PUT request. Lock this file until the user explicitly checked it in.
        /// </summary>
        LockedCheckOut = 4
    }



    /// <summary>
    /// Storage type to generate WebDAV specific ASP.NET handler for.
    /// </summary>
    public enum StorageType : int
    {
        /// <summary>
        /// Ms SQL database.
        /// </summary>
        Db = 0,
        /// <summary>
        /// File system based Win32 storage.
        /// </summary>
        Ntfs = 1,
        /// <summary>
        /// Storage is not created. This option is used for programmatic use only.
        /// </summary>
        Blank = 2
    }


    /// <summary>
    /// The hosting environment of the ASP.NET WebDAV Engine: either IIS or HttpListener.
    /// </summary>
    public enum HostingEnvironment : int
    {
        /// <summary>
        /// Hosted by Microsoft IIS web server.
        /// </summary>
        IIS = 0,
        /// <summary>
        /// Hosted by Microsoft HttpListener.
        /// </summary>
        Listener
    }
}
