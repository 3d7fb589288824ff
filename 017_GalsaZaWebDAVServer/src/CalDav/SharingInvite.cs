namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// Represents an invitee to Apple style sharing.
    /// </summary>
    public class SharingInvite
    {
        /// <summary>
        /// Gets or sets a calendar home set resource of the user this share to.
        /// </summary>
        /// <remarks>
        /// <para>Such as "https://127.0.0.1:444/Calendars/user/", for example.</para>
        /// </remarks>
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets a descriptive message that should be sent to the invitee along with the sharing invitation.
        /// </summary>
        /// <remarks>
        /// <para>The sharer names their name and other relevant information  </para>
        /// </remarks>
        public string CommonName { get; set; }

        /// <summary>
        /// Gets or sets a status of the share to this invitee.
        /// </summary>
        public SharingInviteStatus Status { get; set; }

        /// <summary>
        /// Gets or sets an access level of the share to this invitee.
        /// </summary>
        public SharingInviteAccess Access { get; set; }

        /// <summary>
        /// Gets or sets a friendly name of calendar collection to share. 
        /// </summary>
        /// <remarks>
        /// <para>This is not the calendar name, but rather a specific name the sharer designates for the calendar collection they're sharing.</para>
        /// </remarks>
        public string Summary { get; set; }
    }
}
