using System;
using System.Collections.Generic;
using GalsaZa.Server;

namespace GalsaZa.WebDAV.Server.CalDav
{
    /// <summary>
    /// Folder that contains iCalendar files.
    /// </summary>
    public interface ICalendarFolder : ICalendarItem, Class1.IFolder, ICalendarReport
    {
        /// <summary>
        /// Specifies component types, that are supported by this calendar folder.
        /// Set of supported component types is fixed, and defined when a new folder is created. It cannot be changed for the existing calendars.
        /// <seealso cref="CalendarComponentType"/>
        /// </summary>
        IEnumerable<CalendarComponentType> SupportedComponentTypes
        {
            // Only a getter is declared because the set is fixed when the folder is created.
            // Return the same types for the life of the folder.
            get;
        }

        /// <summary>
        /// Text that describes the calendar folder in a form capable of being
        /// displayed in a user interface, e.g. "Jean's Rubber Duck Collection".
        /// </summary>
        string CalendarDescription
        {
            get;
        }

        /// <summary>
        /// Indicates the maximum size in octets (bytes) that the server is 
        /// willing to accept for a single calendar object resource stored within a calendar collection. 
        /// </summary>
        ulong MaxResourceSize
        {
            // ulong cannot be negative. This is the size limit in bytes for one stored object.
            get;
        }

        /// <summary>
        /// Indicates the maximum number of recurrence instances that a calendar object resource (CalDAV file) stored within
        /// a calendar collection can generate.
        /// </summary>
        ulong MaxInstances
        {
            get;
        }

        /// <summary>
        /// Indicates the maximum number of ATTENDEE properties in any instance of a calendar object resource (CalDAV file) stored
        /// in a calendar collection.
        /// </summary>
        ulong MaxAttendeesPerInstance
        {
            get;
        }

        /// <summary>                    
        /// Specifies "min-date-time" property defines the earliest UTC datetime.
        /// If not set, DateTime.MinValue is used as a parameter for time-range filter.
        /// </summary>
        DateTime UtcMinDateTime
        {
            // DateTime is a value type and cannot be null, so "not set" is expressed as
            // DateTime.MinValue, as the summary says. The value should be in UTC.
            get;
        }

        /// <summary>                            
        /// Specifies "max-date-time" property defines the latest UTC datetime.
        /// If not set, DateTime.MaxValue is used as a parameter for time-range filter.
        /// </summary>
        DateTime UtcMaxDateTime
        {
            // In the same way, "not set" is DateTime.MaxValue, so an unbounded range runs from
            // MinValue to MaxValue.
            get;
        }
    }
}
