namespace GalsaZa.WebDav.Server.SampleGenerator5_1_3321
{
    /// <summary>
    /// Describes modes avaialble for item versioning.
    /// </summary>
    public enum AutoVersionMode
    {


        // WebDAV client must manage versioning explicitly.
        NoAutoVersioning,


        // File in the storage is checked out if it requires checkout, 
        // then copy of the file is returned to the client and the copy is checked in.
        CheckOutCheckIn,

        // Same as CheckOutCheckIn, but the copy is only created if the item is locked.
        CheckOutUnlockedCheckIn,


        // File in the storage is checked out and a copy is provided to client.
        // This is supported to emulate Microsoft Word 2003 behavior only.
        // This mode must not be used if WebDAV client can control the versioning process.
        // This mode is not recommended. Requires authentication with user name.
        CheckOut,


        // File in the storage is checked out and a copy is provided to client if it is currently locked or requires checkout.
        // This is supported to emulate Microsoft Word 2003 behavior only.
        // This mode must not be used if WebDAV client can control the versioning process.
        // This mode is not recommended. Requires authentication with user name.
        LockedCheckOut
    }
}
