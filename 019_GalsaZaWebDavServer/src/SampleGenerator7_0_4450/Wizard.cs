namespace GalsaZa.WebDav.Server.SampleGenerator7_0_4450
{
    /// <summary>
    /// 	Specifies the authentication storage type.
    /// </summary>
    public enum AuthenticationStorage
    {
        /// <summary>
        /// 	Specifies that the Windows (Active Directory) where used as the user storage.
        /// </summary>
        Windows,

        /// <summary>
        /// 	Allows to use custom user info storage (LDAP, SQL,... etc).
        /// </summary>
        Custom
    }


    /// <summary>
    /// 	Specifies the authentication types supported by the WebDAV server.
    /// </summary>
    /// 
    /// <remarks>
    /// 	<para>
    /// 		This flagged enumeration can be used to combine authentication schemes. This can
    /// 		be acomplished by using a bitwise <b>OR</b> operation. 
    /// 	</para>
    /// 	<para>
    /// 		In <b>Basic authentication scheme</b>, the
    /// 		client sends the user's login and password to the server to identify itself.
    /// 		The login and password are seperated by the colon character and
    /// 		encoded using Base 64 encoding.
    /// 	</para>
    /// 	<para>
    /// 		If <b>Digest authentication</b> is used, the client sends the user login and a
    /// 		"digest" (for example an MD5 hash) of a password that is hard to reverse, but is
    /// 		known to both the client and the server. The hash is computed from user password,
    /// 		http-method of the request and the <b>nonce</b> value
    /// 		which is sent by the server to the client inside an authorization request.
    /// 	</para>
    /// 	<para>
    /// 		When <b>NTLM</b> is used for authentication, the client and the server use a
    /// 		challenge-respond algorithm. If client needs to access a protected
    /// 		resource, it sends a special NTLM message to the server. Server checks if Windows
    /// 		can authenticate the client using this message and responds with a special NTLM response.
    /// 		This response contains the type of server authentication to be used
    /// 		next. If Windows is able to authenticate the client, the
    /// 		client and the server authentication is complete, otherwise the server sends
    /// 		a NTLM challenge to the client. The client decrypts the challenge using
    /// 		the password or a hashed password that it supplies as the credentials for the connection,
    /// 		then sends the response to the server. The server then
    /// 		forwards this result to an authentication server to actually check that the
    /// 		response is the one that was expected. If client is identified, the server generates
    /// 		an access token and sends it back to the client. For NTLM authentication, NetBIOS
    /// 		over TCP services should be running on both the client and the server.
    /// 	</para>
    /// 	<para>
    /// 		<b>Kerberos authentication</b> is based on Generic Security Service Application
    /// 		Programming Interface (GSS-API). GSS-API is a set of
    /// 		pre-defined routines to avoid using a specific security package for your
    /// 		application. It acts like a wrapper and reduces the effort required to code for
    /// 		different security mechanisms. Microsoft's Kerberos Security Support Provider (SSP)
    /// 		implements the GSS-API.
    /// 	</para>
    /// 	<para>
    /// 		In <i>Kerberos</i> authentication, there are three core components: the client,
    /// 		the application server and the Key Distribution Centre (KDC). Active Directory
    /// 		serves as the KDC in a Windows Environment. It provides the tickets which act as an identity card
    /// 		for the participating parties.
    /// 		The client requests a ticket and sends it to the application server which reciprocates
    /// 		it with a ticket for itself. Two Kerberos tickets
    /// 		are exchanged in this process. All the communications are encrypted.
    /// 	</para>
    /// 	<para>
    /// 		The default authentication type is <b>AuthenticationType.Basic</b>.
    /// 	</para>
    /// </remarks>
    [System.Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// 	Basic authentication type.
        /// </summary>
        Basic = 0x0001,

        /// <summary>
        /// 	Digest authentication type.
        /// </summary>
        Digest = 0x0002,

        /// <summary>
        /// 	Ntlm authentication type.
        /// </summary>
        Ntlm = 0x0004,

        /// <summary>
        /// 	Kerberos authentication type.
        /// </summary>
        Kerberos = 0x0008,

        /// <summary>
        /// 	Microsoft specific Forms-Based Authentication type which allows the Office clients to work
        /// 	over HTTPS with FBA enabled sites. Heer is the art
        /// 	icle for more info: http://blogs.msdn.com/b/webdav_101/archive/2015/11/04/webdav-learn-how-to-use-formsbasedauthenticationbehavior.aspx.
        /// </summary>
        Msofba = 0x0010,

        /// <summary>
        /// 	Custom authenthicatin type. User can implement any custom authentication logic inside the
        /// 	Authentication event.
        /// </summary>
        Cookies = 0x0020,

        /// <summary>
        /// 	No Authentication. Can be used when Anonymous Access is required.
        /// </summary>
        None = 0x0040
    }


    /// <summary>	Values that represent AutoVersionMode. </summary>
    public enum AutoVersionMode
    {
        /// <summary>	NoAutoVersioning. </summary>
        NoAutoVersioning,

        /// <summary>	CheckOutCheckIn</summary>
        CheckOutCheckIn,

        /// <summary>	CheckOutUnlockedCheckIn</summary>
        CheckOutUnlockedCheckIn,

        /// <summary>	CheckOut</summary>
        CheckOut,

        /// <summary>	LockedCheckOut</summary>
        LockedCheckOut
    }


    /// <summary>
    /// Specifies what the tool builds. This is a plain enumeration, not a flags set like
    /// AuthenticationType, so a value names exactly one build kind and the members must not be
    /// combined with a bitwise OR. No values are assigned explicitly, so the first member is zero
    /// and is also what an uninitialized BuildType field or default(BuildType) holds.
    /// </summary>
    public enum BuildType
    {
        /// <summary>
        /// Server has the implicit value 0 and is therefore the default. Moving it below another
        /// member, or inserting a member above it, changes both its number and which kind an unset
        /// value falls back to.
        /// </summary>
        Server,
        /// <summary>
        /// Wizard has the implicit value 1 because it follows Server. Any code that stores or casts
        /// the numeric value depends on this order, so new members belong after it to keep existing
        /// numbers stable.
        /// </summary>
        Wizard
    }


    /// <summary>
    /// 	Specifies the server hosting environment.
    /// </summary>
    public enum HostingEnvironment
    {
        /// <summary>
        /// 	Build the project to host the server in IIS.
        /// </summary>
        IIS,

        /// <summary>
        /// 	Build the console application to host the server in .NET using System.Net.Http.HttpListener.
        /// </summary>
        Listener,

        /// <summary>
        /// 	Build the Netcore project
        /// </summary>
        NetCore
    }


    /// <summary>
    /// 	Specifies the project programming language.
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// 	The C# programming language.
        /// </summary>
        CSharp,

        /// <summary>
        /// 	The VB.NET programming language.
        /// </summary>
        VisualBasic
    }


    /// <summary>
    /// 	Specifies the file storage type.
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// 	Files are stored in SQL database.
        /// </summary>
        Db,

        /// <summary>
        /// 	Files are stored somewhere on the file system.
        /// </summary>
        Ntfs,

        /// <summary>
        /// 	Create a blank project with just base functionality of WebDAV server or client.
        /// </summary>
        Blank
    }
}
