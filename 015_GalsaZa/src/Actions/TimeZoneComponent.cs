using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;
using CalendarModel;

namespace Actions
{
	/// <summary>
	/// Represents iCalendar time zone component.
	/// </summary>
	internal class TimeZoneComponent : ComponentBase2, ITimeZone
	{
		/// <summary>
		/// Holds component type.
		/// </summary>
		public static readonly string ComponentName = "VTIMEZONE";



		/// <summary>
		/// Constructs an instance of the class.
		/// </summary>
		public TimeZoneComponent()
			: base(ComponentName)
		{
		}

		/// <summary>
		/// Constructs raw property.
		/// </summary>
		/// <returns>IRawProperty.</returns>
		public override IRawProperty CreateRawProperty()
		{
			return new EscapedRawProperty();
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
		/// Gets or sets TZID.
		/// </summary>
		public ITextProperty TimeZoneId
		{
			get { return CalendarTextProperty.Create(GetFirstProperty("TZID")); }
			set { SetProperty("TZID", value); }
		}

		/// <summary>
		/// Gets or sets LAST-MODIFIED.
		/// </summary>
		public IDate LastModified
		{
			get { return CalendarDate.Wrap(GetFirstProperty("LAST-MODIFIED")); }
			set { SetProperty("LAST-MODIFIED", value); }
		}

		/// <summary>
		/// Gets or sets TZURL.
		/// </summary>
		public IUriProperty Url
		{
			get { return UriPropertyFactory.IsThisProperty(GetFirstProperty("TZURL")); }
			set { SetProperty("TZURL", value); }
		}

		/// <summary>
		/// Gets standard time rules.
		/// </summary>
		public IComponentList<ITimeZoneRule> StandardRules
		{
			get
			{
				// STANDARD and DAYLIGHT children are told apart only by component name. Both lists
				// share the ITimeZoneRule type.
				return ClearComponents<ITimeZoneRule, StandardRule>(StandardRule.ComponentName);
			}
		}

		/// <summary>
		/// Gets daylight saving time rules.
		/// </summary>
		public IComponentList<ITimeZoneRule> DaylightRules
		{
			get
			{
				// DaylightRule is passed as the concrete type for this list, and StandardRule for
				// the other.
				return ClearComponents<ITimeZoneRule, DaylightRule>(DaylightRule.ComponentName);
			}
		}
	}
}
