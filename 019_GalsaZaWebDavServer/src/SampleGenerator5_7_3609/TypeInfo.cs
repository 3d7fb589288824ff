using System;

namespace GalsaZa.WebDav.Server.SampleGenerator5_7_3609
{
  /// <summary>
  /// Defines webdav server building type.
  /// </summary>
  public enum BuildType
  {
    /// <summary>
    /// Server template.
    /// </summary>
    Server,
    /// <summary>
    /// Wizard template.
    /// </summary>
    Wizard
  }

  /// <summary>
  /// Defines language type.
  /// </summary>
  public enum LanguageType
  {
    /// <summary>
    /// C#.
    /// </summary>
    CSharp,
    /// <summary>
    /// VisualBasic.
    /// </summary>
    VisualBasic
  }

  /// <summary>
  /// Defines auto-versioning mode for files.
  /// </summary>
  public enum AutoVersionMode
  {
    /// <summary>
    /// No auto-versioning. The file must be checked out and checked in manually.
    /// </summary>
    NoAutoVersioning,
    /// <summary>
    /// Automatically check out the file to edit. Automatically check in the file on save.
    /// </summary>
    CheckOutCheckIn,
    /// <summary>
    /// Automatically check out the file to edit. Automatically check in the file only if it is not locked.
    /// </summary>
    CheckOutUnlockedCheckIn,
    /// <summary>
    /// Automatically check out the file to edit. No automatic check in.
    /// </summary>
    CheckOut,
    /// <summary>
    /// Automatically check out the file only if locked. No automatic check in.
    /// </summary>
    LockedCheckOut
  }

  /// <summary>
  /// Specifies the authentication scheme for authenticating requests made by web clients to this GalsaZa WebDAV Server.
  /// </summary>
  [Flags]
  public enum AuthenticationType
  {
    /// <summary>
    /// Basic authentication. Passes credentials in plain text format. 
    /// </summary>
    Basic = 1,
    /// <summary>
    /// Digest authentication. Passes credentials in MD5 hashed format. 
    /// </summary>
    Digest = 2,
    /// <summary>
    /// NTLM authentication. Passes encrypted credentials. Uses current Windows user credentials when accessed from Windows applications.
    /// </summary>
    Ntlm = 4,
    /// <summary>
    /// Kerberos authentication. A secure network authentication protocol.
    /// </summary>
    Kerberos = 8,
    /// <summary>
    /// Microsoft Office Forms-Based Authentication.
    /// </summary>
    Msofba = 16,
    /// <summary>
    /// Authenticates user using basic, digest, NTLM, Kerberos or MSOFBA authentication and then saves encrypted user credentials to cookies on client browser to avoid re-authentication.
    /// </summary>
    Cookies = 32,
    /// <summary>
    /// No authentication. Visitor identity may be impersonated by adding 'can_impersonate' and 'user_name' key to HttpContext.Items[] collection, e.g. HttpContext.Items["can_impersonate"] = "True"; HttpContext.Items["user_name"] = userName;
    /// </summary>
    None = 64,
  }

  /// <summary>
  /// Defines authentication storage type.
  /// </summary>
  public enum AuthenticationStorage
  {
    /// <summary>
    /// Windows Active Directory.
    /// </summary>
    Windows,
    /// <summary>
    /// Custom databse.
    /// </summary>
    Custom
  }

  /// <summary>
  /// Defines hosting evnironment type.
  /// </summary>
  public enum HostingEnvironment
  {
    /// <summary>
    /// Internet Information Service.
    /// </summary>
    IIS,
    /// <summary>
    /// HttpListener.
    /// </summary>
    Listener,

    // ASP .NET Core
    NetCore
  }

  /// <summary>
  /// Defines storage type.
  /// </summary>
  public enum StorageType
  {
    /// <summary>
    /// Database server sample.
    /// </summary>
    Db,
    /// <summary>
    /// NTFS disk sample.
    /// </summary>
    Ntfs,
    /// <summary>
    /// Empty project.
    /// </summary>
    Blank
  }

}
