using GalsaZa.Collab.Calendar;
using Actions;

namespace CalendarModel
{
	/// <summary>
	/// Represents iCalendar standard timezone rule.
	/// </summary>
	internal class StandardRule : TimeZoneRuleBase, ITimeZoneRule
	{
		/// <summary>
		/// Holds component name.
		/// </summary>
		public static readonly string ComponentName = "STANDARD";


		/// <summary>
		/// Constructs an instance of the StandardRule class.
		/// </summary>
		public StandardRule()
			: base(ComponentName)
		{ }
	}
}
