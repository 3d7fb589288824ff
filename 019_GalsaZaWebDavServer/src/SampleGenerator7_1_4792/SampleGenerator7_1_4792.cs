namespace GalsaZa.WebDav.Server.SampleGenerator7_1_4792
{
	/// <summary>
	/// HTTP authentication storage type.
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
		Custom,
	}

	/// <summary>
	/// HTTP authentication types.
	/// </summary>
	[System.Flags()]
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
		/// NTLM
		/// </summary>
		Ntlm = 4,
		
		/// <summary>
		/// Kerberos
		/// </summary>
		Kerberos = 8,

		/// <summary>
		/// MSOFBA
		/// </summary>
		Msofba = 16,

		/// <summary>
		/// Cookies
		/// </summary>
		Cookies = 32,

		/// <summary>
		/// None
		/// </summary>
		None = 64,
	}

	/// <summary>
	/// Auto versioning mode
	/// </summary>
	public enum AutoVersionMode
	{
		/// <summary>
		/// No auto versioning
		/// </summary>
		NoAutoVersioning,
		/// <summary>
		/// Check out / Check in
		/// </summary>
		CheckOutCheckIn,
		/// <summary>
		/// Check out unlocked / Check in
		/// </summary>
		CheckOutUnlockedCheckIn,
		/// <summary>
		/// Check out
		/// </summary>
		CheckOut,
		/// <summary>
		/// Locked check out
		/// </summary>
		LockedCheckOut,
	}

	/// <summary>
	/// Build Type for current compilation.
	/// </summary>
	public enum BuildType
	{
		/// <summary>
		/// .Net or IIS project builds
		/// </summary>
		Server,

		/// <summary>
		/// Wizard builds
		/// </summary>
		Wizard,
	}

	/// <summary>
	/// Hosting environment type
	/// </summary>
	public enum HostingEnvironment
	{
		/// <summary>
		/// IIS hosting server
		/// </summary>
		IIS,
		/// <summary>
		/// WebDav.net HTTP listener
		/// </summary>
		Listener,
		/// <summary>
		/// .Net Core hosting environment
		/// </summary>
		NetCore,
	}

	/// <summary>
	/// Language of the generated code.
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
	/// Type of the storage engine for Custom IT sample.
	/// </summary>
	public enum StorageType
	{
		/// <summary>
		/// Db
		/// </summary>
		Db,

		/// <summary>
		/// Ntfs
		/// </summary>
		Ntfs,

		/// <summary>
		/// Blank
		/// </summary>
		Blank,
	}
}
