/*
 * A property holding a mutable list of Dates under one TimeZoneId.
 */
using System.Collections.Generic;

namespace GalsaZa.Collab.Calendar
{
    public interface ICalDateList : IProperty
    {
        string TimeZoneId { get; set; }

        IList<Date> Dates { get; }
    }
}
