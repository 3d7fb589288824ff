/*
 * Presents a raw property as a list of dates. Each read builds a DateListProperty over the same
 * raw property and component. Setting the list replaces all of its dates.
 */
using System.Collections.Generic;
using GalsaZa.Collab.Calendar;
using GalsaZa.Collab;
using Actions;
using CalendarValues;

namespace CalendarModel
{
    internal class CalendarDateList : ParameterizedProperty, GalsaZa.Collab.Calendar.ICalDateList
    {
        private CalendarDateList(IRawProperty raw)
            : base(raw)
        {
        }

        public static CalendarDateList Wrap(IRawProperty raw)
        {
            return raw == null ? null : new CalendarDateList(raw);
        }

        /// <summary>
        /// Gets the date list value.
        /// </summary>
        public IList<GalsaZa.Collab.Date> Dates { get { return GetDates(); } }

        /// <summary>
        /// A new DateListProperty is built on every call. No list is cached between calls.
        /// </summary>
        public IList<GalsaZa.Collab.Date> GetDates()
        {
            return new DateListProperty(Raw, Component);
        }

        /// <summary>
        /// Sets the date list value.
        /// </summary>
        public void SetDates(IList<GalsaZa.Collab.Date> value)
        {
            // A null list empties the value and also drops the VALUE parameter.
            if (value == null)
            {
                Raw.RawValue = string.Empty;
                Raw.Parameters.Remove("VALUE");
            }
            else
            {
                // The value is emptied before AddItems so the new dates do not follow the old
                // ones. Here the VALUE parameter is kept.
                Raw.RawValue = string.Empty;
                DateListProperty dates = new DateListProperty(Raw, Component);
                dates.AddItems(value);
            }
        }
    }
}
