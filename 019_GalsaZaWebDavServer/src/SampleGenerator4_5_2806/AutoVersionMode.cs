namespace GalsaZa.WebDav.Server.SampleGenerator4_5_2806
{
    /// <summary>
    /// Determines how versioning is applied to this resource.
    /// </summary>
    public enum AutoVersionMode
    {
        /// <summary>
        /// No automatic versioning.
        /// </summary>
        NoAutoVersioning,

        /// <summary>
        /// Check-out - check-in automatic version control is in effect for this resource. 
        /// Resource can be updated by any user.
        /// </summary>
        CheckOutCheckIn,

        /// <summary>
        /// Check-out - check-in automatic version control is in effect for this resource 
        /// unless or until this resource is locked, in which case clients MUST explicitly 
        /// perform version control operations. A locked resource, once unlocked, reverts to 
        /// automatic version control.
        /// </summary>
        CheckOutUnlockedCheckIn,

        /// <summary>
        /// Check-out automatic version control checkout operations can occur on this resource 
        /// (even those that don’t require auto-check-out). After the check-out has occurred, the 
        /// result is a new version control resource that is checked out.
        /// </summary>
        CheckOut,

        /// <summary>
        /// Check-out - automatic version control checkout operations on this resource (even those 
        /// that don’t require auto-check-out) can occur as long as the resource is not locked. 
        /// After the check-out has occurred, the result is a new version control resource that is 
        /// checked out. Locked resources MUST be explicitly checked out.
        /// </summary>
        LockedCheckOut
    }
}
