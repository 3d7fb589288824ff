/*
 * Turns a component name read from a BEGIN line into a new calendar component object. Names are
 * matched without regard to case. VEVENT, VTODO, VJOURNAL, VFREEBUSY, VTIMEZONE and VALARM get the
 * given parent. STANDARD and DAYLIGHT do not. VCALENDAR chooses its class by version.
 */
using System;
using Actions;
using Attendees;
using CalendarModel;

namespace GalsaZa.Collab.Calendar
{
    /// <summary>
    /// Creates the calendar component for a name read from a BEGIN line.
    /// </summary>
    internal static class CalendarFactory
    {
        /// <summary>
        /// Returns null for names that are not calendar components.
        /// </summary>
        internal static IComponent CreateComponent(string name, string version, IComponent parent)
        {
            // name must not be null. "vevent" and "VEvent" both reach the VEVENT case.
            switch (name.ToUpperInvariant())
            {
                case "VCALENDAR":
                    // Only a version equal to Calendar2.Version gives Calendar2. Any other value,
                    // null included, gives CalendarDocument.
                    return version == Calendar2.Version ? (IComponent)new Calendar2() : new CalendarDocument();
                case "VEVENT":
                    return new EventComponent() { Parent = parent };
                case "VTODO":
                    return new ToDoComponent() { Parent = parent };
                case "VJOURNAL":
                    return new Journal() { Parent = parent };
                case "VFREEBUSY":
                    return new FreeBusy() { Parent = parent };
                case "VTIMEZONE":
                    return new TimeZoneComponent() { Parent = parent };
                case "VALARM":
                    return new AlarmComponent() { Parent = parent };
                // Time zone rules are created without a Parent.
                case "STANDARD":
                    return new StandardRule();
                case "DAYLIGHT":
                    return new DaylightRule();
            }
            return null;
        }
    }
}
