/*
 * Declares four option sets as enums: AuthenticationType is a bit-flag set whose members can be
 * combined, while AutoVersionMode, HostingEnvironment and StorageType each hold exactly one
 * choice.
 */
namespace GalsaZa.WebDav.Server.SampleGenerator4_5_3042
{
    using System;

    /// <summary>
    /// Possible authentication types.
    /// </summary>
    [Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// Each value is its own power of two, so a combination stays unambiguous; for example,
        /// Basic | Ntlm gives 5.
        /// </summary>
        Basic = 1,
        Digest = 2,
        Ntlm = 4,
        Kerberos = 8,
        Msofba = 16,
        Cookies = 32,
        /// <summary>
        /// None is the 64 bit rather than zero, so it can be combined with other flags like any of
        /// them.
        /// </summary>
        None = 64,
    }
}
namespace GalsaZa.WebDav.Server.SampleGenerator4_5_3042
{
    /// <summary>
    /// Auto-versioning modes.
    /// </summary>
    public enum AutoVersionMode
    {
        NoAutoVersioning = 0,
        CheckOutCheckIn = 1,
        CheckOutUnlockedCheckIn = 2,
        CheckOut = 3,
        LockedCheckOut = 4,
    }
}
namespace GalsaZa.WebDav.Server.SampleGenerator4_5_3042
{
    /// <summary>
    /// Possible hosting environment types.
    /// </summary>
    public enum HostingEnvironment
    {
        IIS = 0,
        Listener = 1,
    }
}
namespace GalsaZa.WebDav.Server.SampleGenerator4_5_3042
{
    /// <summary>
    /// Storage type.
    /// </summary>
    public enum StorageType
    {
        Db = 0,
        Ntfs = 1,
        Blank = 2,
    }
}
