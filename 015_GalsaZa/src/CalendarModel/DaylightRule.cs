using GalsaZa.Collab.Calendar;
using Actions;

namespace CalendarModel
{
	/// <summary>
	/// Represents iCalendar daylight timezone rule.
	/// </summary>
	internal class DaylightRule : TimeZoneRuleBase, ITimeZoneRule
	{
		/// <summary>
		/// Holds component name.
		/// </summary>
		public static readonly string ComponentName = "DAYLIGHT";


		/// <summary>
		/// Constructs an instance of the DaylightRule class.
		/// </summary>
		public DaylightRule()
			: base(ComponentName)
		{ }
	}
}
