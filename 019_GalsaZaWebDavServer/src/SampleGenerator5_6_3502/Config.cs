namespace GalsaZa.WebDav.Server.SampleGenerator5_6_3502
{
    /// <summary>
    /// Windows is value 0, so an unset field selects it.
    /// </summary>
    public enum AuthenticationStorage
    {
        Windows,
        Custom,
    }

    /// <summary>
    /// Each member is a distinct bit, so values can be combined with bitwise OR and tested with
    /// HasFlag; there is no zero member, so a default-initialized value matches no named scheme.
    /// </summary>
    [System.Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// Adding a scheme needs the next unused shift, currently 1 &lt;&lt; 7, so existing
        /// combinations keep their meaning.
        /// </summary>
        Basic = 1 << 0,
        Digest = 1 << 1,
        Ntlm = 1 << 2,
        Kerberos = 1 << 3,
        Msofba = 1 << 4,
        Cookies = 1 << 5,
        /// <summary>
        /// None is its own bit rather than zero, so it can be OR-ed with other schemes and
        /// HasFlag(None) only reports it when set explicitly.
        /// </summary>
        None = 1 << 6,
    }

    /// <summary>
    /// Members take implicit values 0 to 4 in declaration order, so reordering them changes any
    /// stored numeric value; NoAutoVersioning is the default.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// Auto versioning is disabled. The configuration is not WebDAV Delta V compliant.
        /// </summary>
        /// <remarks>
        /// No versions are created (except manual). We still can activate explicitly, update, etc.
        /// Basically, this configuration doesn't support native DeltaV features but still
        /// the server is "Version-enabled" because version-related properties are there.
        /// </remarks>
        NoAutoVersioning,


        /// <summary>
        /// Auto check out on change, check in explicitly.
        /// </summary>
        /// <remarks>
        /// This configuration is not DeltaV compliant since a check out is a prerequisite for any change
        /// on any version-controlled resource. Therefore, check out could not be used in the edit client.
        /// Checkout can be private or unlocked private check out. It's handled by BaseResource.OnResourceChanged.
        /// </remarks>
        CheckOutCheckIn,


        /// <summary>
        /// Auto checkout on change, remain checked out, checkin implicitly.
        /// </summary>
        /// <remarks>
        /// Versions are created and checked in on an exclusive lock release.
        /// Resource is checked out on change and remains checked out.
        /// Unlocked private checkout is used. It's handled by BaseResource.OnResourceChanged.
        /// </remarks>
        CheckOutUnlockedCheckIn,


        /// <summary>
        /// Auto checkout on change, no implicit auto checkin.
        /// </summary>
        /// <remarks>
        /// This configuration is not DeltaV compliant since a checkout is a prerequisite for any change
        /// on any version-controlled resource. Therefore, checkout could not be used in the edit client.
        /// </remarks>
        CheckOut,


        /// <summary>
        /// Auto checkout with exclusive lock taken, remain checked out, checkin at lock release.
        /// </summary>
        /// <remarks>
        /// This configuration adds a check in when the exclusive lock is released.
        /// Resource is checked out and remains checked out. Exclusive lock is taken on first open operation.
        /// Auto version mode is handled by BaseResource.OnResourceChanged event.
        /// </remarks>
        /// <remarks>
        /// This configuration is close to the Microsoft Sharepoint implementation.
        /// </remarks>
        LockedCheckOut,
    }

    /// <summary>
    /// Server is value 0 and therefore the default build type.
    /// </summary>
    public enum BuildType
    {
        Server,
        Wizard,
    }

    public enum HostingEnvironment
    {
        IIS,
        Listener,
        NetCore,
    }

    public enum LanguageType
    {
        CSharp,
        VisualBasic,
    }

    /// <summary>
    /// Db is value 0 and the default storage.
    /// </summary>
    public enum StorageType
    {
        Db,
        Ntfs,
        Blank,
    }
}
