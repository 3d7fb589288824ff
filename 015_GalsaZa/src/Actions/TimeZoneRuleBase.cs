using System;

using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;
using CalendarValues;
using CalendarModel;

namespace Actions
{
	/// <summary>
	/// Represents abstract Standard or Daylight timezone rule.
	/// </summary>
	internal abstract class TimeZoneRuleBase : ComponentBase2, ITimeZoneRule
	{
		/// <summary>
		/// Constructs an instance of the TimeZoneRuleBase class.
		/// </summary>
		/// <param name="name">Name of the iCalendar component.</param>
		public TimeZoneRuleBase(string name)
			: base(name)
		{
		}



		/// <summary>
		/// Hides the backing field in the debugger so that only Parent shows.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private IComponent parent;
		/// <summary>
		/// Parent iCalendar component.
		/// </summary>
		public IComponent Parent
		{
			get { return parent; }
			set { parent = value; }
		}


		/// <summary>
		/// Gets or sets DTSTART.
		/// </summary>
		IDate ITimeZoneRule.Start { get { return StartDate; } set { StartDate = value; } }

		ITimeOffset ITimeZoneRule.TimeZoneOffsetFrom { get { return OffsetFrom; } set { OffsetFrom = value; } }

		ITimeOffset ITimeZoneRule.TimeZoneOffsetTo { get { return OffsetTo; } set { OffsetTo = value; } }

		public IDate StartDate
		{
			get { return CalendarDate.Wrap(GetFirstProperty("DTSTART")); }
			set { SetProperty("DTSTART", value); }
		}

		/// <summary>
		/// Gets or sets TZOFFSETTO.
		/// </summary>
		public ITimeOffset OffsetTo
		{
			// TZOFFSETTO is the offset in force after the rule's onset, and TZOFFSETFROM is the
			// one before it. For example, a rule moving clocks from +0100 to +0200 has OffsetFrom
			// +0100 and OffsetTo +0200.
			get { return TimeOffsetProperty.IsThisProperty(GetFirstProperty("TZOFFSETTO")); }
			set { SetProperty("TZOFFSETTO", value); }
		}

		/// <summary>
		/// Gets or sets TZOFFSETFROM.
		/// </summary>
		public ITimeOffset OffsetFrom
		{
			get { return TimeOffsetProperty.IsThisProperty(GetFirstProperty("TZOFFSETFROM")); }
			set { SetProperty("TZOFFSETFROM", value); }
		}

		/// <summary>
		/// Gets or sets RRULE.
		/// </summary>
		public IRecurrenceRule RecurrenceRule
		{
			// Onset times follow from DTSTART together with RRULE and RDATE. This class only
			// stores them.
			get { return global::Actions.RecurrenceRule.Create(GetFirstProperty("RRULE")); }
			set { SetProperty("RRULE", value); }
		}

		/// <summary>
		/// Gets comments.
		/// </summary>
		public ITextPropertyList<ICalText> Comments
		{
			get
			{
				return new TextPropertyList<ICalText>(GetPropertyList("COMMENT"),
					new Func<IRawProperty, ICalText>(CalendarTextProperty.Create), this);
			}
		}

		/// <summary>
		/// Gets recurrence dates.
		/// </summary>
		public IPropertyList<IRecurrenceList> RecurrenceDates
		{
			get { return new PropertyList<IRecurrenceList>(GetPropertyList("RDATE"),
					new Func<IRawProperty, IRecurrenceList>(RecurrenceList.Create), this); }
		}

		/// <summary>
		/// Gets time zone names.
		/// </summary>
		public ITextPropertyList<ICalText> TimeZoneNames
		{
			get
			{
				// A rule may carry several TZNAME properties, one name per property.
				return new TextPropertyList<ICalText>(GetPropertyList("TZNAME"),
					new Func<IRawProperty, ICalText>(CalendarTextProperty.Create), this);
			}
		}
	}
}
