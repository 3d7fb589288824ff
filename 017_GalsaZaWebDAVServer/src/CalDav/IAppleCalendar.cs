using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// Represents a special type of WebDAV collection resource - a calendar folder that implements Apple style calendar sharing. 
    /// </summary>
    public interface IAppleCalendar : ICalendarFolder
    {               
        /// <summary>
        /// Gets a preffered calendar sharing mode for this calendar. 
        /// </summary>
        /// <remarks>
        /// <para>This mode is used when a user invites participant to this calendar. The value of this property is used when 
        /// generating invites as well as validation invites performed by the client on the server side.</para>
        /// </remarks>
        IEnumerable<AppleAllowedSharingMode> AllowedSharingModes { get;  }

        /// <summary>
        /// Updates a list of people with whom the user shares calendar or withdrawes from sharing.
        /// </summary>
        /// <param name="sharesToAddAndRemove">A list of people invited to the calendar or whom invitation should be withdrawn.</param>
        Task UpdateSharingAsync(IList<AppleShare> sharesToAddAndRemove);

        /// <summary>
        /// Gets a list of people invited to the calendar.
        /// </summary>
        /// <returns>A list of calendar invitees.</returns>
        Task<IEnumerable<SharingInvite>> GetInviteAsync();

        /// <summary>
        /// Gets the calendar collection to determine if the calendar is shared or not.
        /// </summary>
        /// <returns>Calendar sharing status: NotShared, Shared, SharedByOwner</returns>
        Task<CalendarSharedBy> GetSharedByAsync();
    }
}
