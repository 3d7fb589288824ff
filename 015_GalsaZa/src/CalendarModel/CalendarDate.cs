using System;
using GalsaZa.Collab;
using Actions;

namespace CalendarModel
{
    internal class CalendarDate : ParameterizedProperty, GalsaZa.Collab.Calendar.ICalDate
    {
        public CalendarDate()
            : base()
        {

        }

        private CalendarDate(IRawProperty raw)
            : base(raw)
        {
            this.RawProperty = raw;
        }

        public static CalendarDate Wrap(IRawProperty raw)
        {
            return raw == null ? null : new CalendarDate(raw);
        }

        /// <summary>
        /// Gets the date value.
        /// </summary>
        public Date Value { get { return GetDate(); } set { SetDate(value); } }

        public Date GetDate()
        {
            try
            {
                // Any parse failure is swallowed, so callers get null both for a missing value and
                // for a malformed one.
                return new Date(Raw);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Sets the date value.
        /// </summary>
        public void SetDate(Date value)
        {
            // Clearing a date isn't supported here; a null value throws.
            if (value == null) throw new ArgumentNullException();

            IRawProperty raw = ToRawProperty(value);
            Raw.RawValue = raw.RawValue;

            // Parameters from the new value overwrite those with the same name. A previous VALUE
            // is removed, so a date-time does not keep VALUE=DATE; others are kept.
            Raw.Parameters.Remove("VALUE");
            foreach (Parameter parameter in raw.Parameters)
            {
                Raw.Parameters[parameter.Name] = parameter.Values;
            }
        }

        internal IRawProperty ToRawProperty(Date date)
        {
            IRawProperty raw = new DefaultEscapedRawProperty();
            raw.RawValue = date.A();

            // A date with no time part needs VALUE=DATE so it isn't read as a date-time.
            if (date.Components == DateComponents.Date)
                raw.Parameters["VALUE"] = new string[] { "DATE" };

            return raw;
        }
    }
}
