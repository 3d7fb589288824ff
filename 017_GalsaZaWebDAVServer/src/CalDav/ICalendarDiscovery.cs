using System.Collections.Generic;
using System.Threading.Tasks;
using GalsaZa.Server;
using GalsaZa.WebDAV.Server.Class1;
using GalsaZa.WebDAV.Server.Paging;

namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// Allows client find calendars.
    /// </summary>
    public interface ICalendarDiscovery : ICalendarItem
    {
        /// <summary>
        /// If true - the client may want to re-discover the calendar folders.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The value must be set to false when the server knows that the client will never need to do calendar discovery again.
        ///  In this case the client can immediately substitute <see cref="ICalendarDiscovery.GetCalendarHomeSetAsync"/> with 
        /// the resource's URL to find the right calendar folder (similar to a known calendar folder). This avoids an unnecessary discovery step.</para>
        /// <para>The value must be set to true if this resource can act as a regular calendar.</para>
        /// <para>The client can ignore this value and re-discover always.</para>
        /// </remarks>
        bool CalendarHomeSetEnabled { get; }

        /// <summary>
        /// Returns a list of calendars are available to this user. 
        /// </summary>
        /// <returns>A collection of calendar folders available to this user.</returns>
        Task<IEnumerable<IItemCollection>> GetCalendarHomeSetAsync();
    }
}
