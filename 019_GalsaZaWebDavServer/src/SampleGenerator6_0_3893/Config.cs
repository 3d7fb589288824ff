namespace GalsaZa.WebDav.Server.SampleGenerator6_0_3893
{
    /// <summary>
    /// Values are implicit and follow declaration order from 0, so inserting or reordering members
    /// changes their numeric values.
    /// </summary>
    public enum HostingEnvironment
    {
        IIS,
        Listener,
        NetCore,
    }
    public enum BuildType
    {
        Server,
        Wizard
    }
    public enum StorageType
    {
        Db,
        Ntfs,
        Blank,
    }
    public enum LanguageType
    {
        CSharp, 
        VisualBasic
    }
    /// <summary>
    /// Values follow declaration order, so NoAutoVersioning is 0 and is the default of an unset
    /// field.
    /// </summary>
    public enum AutoVersionMode
    {
        NoAutoVersioning,
        CheckOutCheckIn,
        CheckOutUnlockedCheckIn,
        CheckOut,
        LockedCheckOut,
    }
    public enum AuthenticationStorage
    {
        Windows = 0, //Authenticate using Windows user accounts.
        Custom = 1, //Authenticate using custom user storage.
    }
    /// <summary>
    /// Each sign-in method is a distinct bit, so methods combine with |; for example, Basic | Ntlm
    /// is 5. None is 64 rather than 0, so anonymous access is its own bit that can be combined with
    /// the others, and 0 means no method at all.
    /// </summary>
    [System.Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// Basic authentication.
        /// </summary>
        Basic = 1,
        /// <summary>
        /// Digest authentication.
        /// </summary>
        Digest = 2,
        /// <summary>
        /// Windows NTLM authentication.
        /// </summary>
        Ntlm = 4,
        /// <summary>
        /// Windows Kerberos authentication.
        /// </summary>
        Kerberos = 8,
        /// <summary>
        /// Microsoft Office Forms Based authentication.
        /// </summary>
        Msofba = 16,
        /// <summary>
        /// Cookie based authentication.
        /// </summary>
        Cookies = 32,
        /// <summary>
        /// Anonymous authentication.
        /// </summary>
        None = 64
    }
}
