/*
 * Presents a raw parameterized property as a calendar attendee. The address is the raw property's
 * value, read and written directly.
 */
using GalsaZa.Collab.Calendar;
using GalsaZa.Collab;
using Actions;

namespace Attendees
{
    internal class Attendee : ParameterizedProperty, GalsaZa.Collab.Calendar.IAttendee
    {
        public Attendee()
            : base()
        {

        }

        protected Attendee(IRawProperty raw)
            : base(raw)
        {
        }

        /// <summary>
        /// A null raw property gives null, not an empty attendee.
        /// </summary>
        public static Attendee Wrap(IRawProperty raw)
        {
            return raw == null ? null : new Attendee(raw);
        }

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
