/*
 * Wraps a raw parameterized property as a calendar address. Uri reads and writes the raw value,
 * and Dir maps to the base DirectoryEntry.
 */
using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;
using Actions;

namespace CalendarModel
{
    internal class CalendarAddress : ParameterizedProperty, GalsaZa.Collab.Calendar.ICalAddress
    {

        /// <summary>
        /// The constructor is protected, so instances come only from Wrap or from subclasses.
        /// </summary>
        protected CalendarAddress(IRawProperty raw)
            : base(raw)
        {
        }

        /// <summary>
        /// Returns null for a null raw property.
        /// </summary>
        public static CalendarAddress Wrap(IRawProperty raw)
        {
            return raw == null ? null : new CalendarAddress(raw);
        }

        public string Uri { get { return GetAddressValue(); } set { SetAddressValue(value); } }

        public string Dir { get { return DirectoryEntry; } set { DirectoryEntry = value; } }

        public string GetAddressValue()
        {
            return Raw.RawValue;
        }

        public void SetAddressValue(string value)
        {
            Raw.RawValue = value;
        }
    }
}
