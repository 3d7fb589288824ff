namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// Represents statuses of the calendar share invitation. 
    /// </summary>
    public enum SharingInviteStatus
    {
        /// <summary>
        /// The invited user has not yet responded to the invite. 
        /// </summary>
        Noresponse,

        /// <summary>
        /// The invited user has accepted the invite. 
        /// </summary>
        Accepted,

        /// <summary>
        /// The invited user has declined the invite.
        /// </summary>
        Declined,

        /// <summary>
        /// The invitation is invalid.
        /// </summary>
        Invalid
    }
}
