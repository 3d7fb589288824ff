using GalsaZa.WebDAV.Server.Acl;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// Interface for calendaring and scheduling principal item associated with a DAV calendar user and provides services for it.
    /// </summary>
    public interface ISchedulingPrincipal : ICalendarPrincipal
    {
        /// <summary>
        /// Gets calendar user address set.
        /// </summary>
        /// <returns>The calendar user address set.</returns>
        Task<IEnumerable<string>> GetCalendarUserAddressSetAsync();

        /// <summary>
        /// Gets schedule outbox url.
        /// </summary>
        /// <returns>The schedule outbox url.</returns>
        Task<string> GetScheduleOutboxUrlAsync();

        /// <summary>
        /// Gets schedule inbox url.
        /// </summary>
        /// <returns>The schedule inbox url.</returns>
        Task<string> GetScheduleInboxUrlAsync();
    }
}
