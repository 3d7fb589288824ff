/*
 * Exposes a recurrence-identifier property as a date, handing parsing and formatting to a
 * CalendarDate wrapper over the same raw property, and maps IsThisAndFuture onto the base's
 * ThisAndFuture member.
 */
using System;
using Actions;
using CalendarModel;
using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;

namespace Attendees
{
	/// <summary>
	/// RECURRENCE-ID property.
	/// </summary>
	internal class RecurrenceId : ParameterizedProperty, IRecurrenceId, ICalDate, ITimeZoneIdParam, IDate, ITextProperty, IProperty
	{
		/// <summary>
        /// Initializes a new instance of the <see cref="RecurrenceId"/> class.
        /// </summary>
        /// <param name="prop">Property.</param>
		private RecurrenceId(IRawProperty prop) : base(prop)
        {
			RawProperty = prop;
        }

		/// <exclude />
		public static RecurrenceId Create(IRawProperty prop)
		{
			if (prop == null) return null;
			return new RecurrenceId(prop);
		}

        bool IRecurrenceId.IsThisAndFuture { get { return ThisAndFuture; } set { ThisAndFuture = value; } }

        public Date Value { get { return GetDate(); } set { SetDate(value); } }

        public Date GetDate()
        {
			return CalendarDate.Wrap(Raw).GetDate();
        }

        public void SetDate(Date recurrenceDate)
        {
			// A null date throws ArgumentNullException rather than clearing the property.
			if(recurrenceDate == null) throw new ArgumentNullException();

			ICalDate calDate = CalendarDate.Wrap(Raw);
			((IDate)calDate).Value = recurrenceDate;
			// After the wrapper formats the date, its raw text and parameters are copied back, so
			// Raw ends up holding both as the wrapper left them.
			this.Raw.RawValue = ((IProperty)calDate).RawProperty.RawValue; 
			this.Raw.Parameters = ((IProperty)calDate).RawProperty.Parameters; 
		}
    }
}
