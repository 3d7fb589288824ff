/*
 * Holds either periods or dates in one raw property, chosen by its VALUE parameter: PERIOD selects
 * periods, anything else selects dates. Getters return lists built over the raw property, or null
 * in the other mode, and setters clear the raw value before writing a new list; clearing with null
 * only acts in the matching mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Actions;
using CalendarValues;
using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;

namespace CalendarModel
{
	/// <inheritdoc />
	internal class RecurrenceList : ParameterizedProperty, IRecurrenceList, ICalDateList, ITextProperty, IProperty, ITimeZoneIdParam
	{
		public RecurrenceList()
		{}

		private RecurrenceList(IRawProperty prop) : base(prop)
		{}

		/// <exclude />
		public static RecurrenceList Create(IRawProperty prop)
        {
			if(prop is null)
            {
				return null;
            }
			return new RecurrenceList(prop);
        }

        public IList<TimePeriod> GetPeriods()
        {
			string valueType = Raw.Parameters["VALUE"].FirstOrDefault();
			if(valueType is null || !valueType.Equals("PERIOD", StringComparison.InvariantCultureIgnoreCase))
				return null;

			// The PeriodList is bound to Raw: it parses the current text when built and writes
			// back, with VALUE=PERIOD, after each change.
			return new PeriodList(Raw, Component);
        }

        public void SetPeriods(IList<TimePeriod> value)
        {
			if(value is null)
            {
				string valueType = Raw.Parameters["VALUE"].FirstOrDefault();
				
				if(valueType!= null && valueType.Equals("PERIOD", StringComparison.InvariantCultureIgnoreCase))
                {
					Raw.Parameters.Remove("VALUE");
					Raw.RawValue = string.Empty;
				}
			}
            else
            {
				Raw.RawValue = string.Empty;
				// Because RawValue was cleared first, the list starts empty; building it already
				// saves VALUE=PERIOD, and AddItems then writes the periods, skipping any with no
				// start, end or duration.
				PeriodList periodValueList = new PeriodList(Raw, Component);
				periodValueList.AddItems(value);
			}
        }

        public IList<Date> Dates { get { return GetDates(); } }

        public IList<Date> GetDates()
        {
			string valueType = Raw.Parameters["VALUE"].FirstOrDefault();

			// With no VALUE parameter, an empty raw value means no dates and gives null; a
			// non-empty value with no VALUE is read as dates.
			if ((valueType != null && valueType.Equals("PERIOD", System.StringComparison.InvariantCultureIgnoreCase)) ||
				(valueType == null && string.IsNullOrEmpty(Raw.RawValue))) 
				return null;

			return new DateListProperty(Raw, Component);
        }

        public void SetDates(IList<Date> value)
        {
            if (value is null)
            {
                string valueType = Raw.Parameters["VALUE"].FirstOrDefault();
                if (valueType == null || (valueType != null && !valueType.Equals("PERIOD", StringComparison.InvariantCultureIgnoreCase)))
                {
                    Raw.Parameters.Remove("VALUE");
                    Raw.RawValue = string.Empty;
                }
            }
            else
            {
				// An empty list gives an empty value tagged DATE-TIME; a non-empty list
				// replaces the dates already stored.
				Raw.RawValue = string.Empty;
				if(value.Count == 0)
                {
					Raw.Parameters["VALUE"] = new string[] { "DATE-TIME" };
				}
                DateListProperty dateValueList = new DateListProperty(Raw, Component);
                dateValueList.AddItems(value);
            }
        }
    }
}
