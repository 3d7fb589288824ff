/*
 * Builds a calendar component that starts with a version property set to 1.0. The component
 * creates escaped raw properties for its contents.
 */
using System;
using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;
using Actions;

namespace CalendarModel
{
    internal class Calendar2 : VCalendarComponent, GalsaZa.Collab.Calendar.ICalendar
    {
        public static readonly string Version = "1.0";

        /// <summary>
        /// Initializes a new instance of the calendar component.
        /// </summary>
        public Calendar2()
        {
            // The version property's raw form comes from the overridden CreateRawProperty, so it
            // is an escaped raw property too.
            IRawProperty raw = CreateRawProperty();
            base.SetVersion(CalendarTextProperty.Create(raw));
            this.GetVersion().Text = Version;
        }

        public override IRawProperty CreateRawProperty()
        {
            return new EscapedRawProperty();
        }
    }
}
