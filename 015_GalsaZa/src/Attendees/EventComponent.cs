using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;
using Actions;
using CalendarModel;

namespace Attendees
{
	/// <summary>
	/// Represents iCalendar IEvent.
	/// </summary>
	internal class EventComponent : EventBaseComponent, IEvent
	{
		/// <summary>
		/// Holds IEvent name.
		/// </summary>
		public static readonly string ComponentName3 = "VEVENT";



		/// <summary>
		/// Constructs IEvent.
		/// </summary>
		public EventComponent()
			: base(ComponentName3)
		{ }

		/// <summary>
		/// Constructs raw property.
		/// </summary>
		/// <returns>IRawProperty.</returns>
		public override IRawProperty CreateRawProperty()
		{
			// Keeps properties in escaped form, matching the other calendar components.
			return new EscapedRawProperty();
		}


		/// <summary>
		/// DTEND: End date of the event.
		/// </summary>
		public ICalDate EndDate
		{
			get { return CalendarDate.Wrap(GetFirstProperty("DTEND")); }
			// This writes only DTEND. A DURATION set through EventBaseComponent stays as it is.
			set { SetProperty("DTEND", value); }
		}


		/// <summary>
		/// TRANSP: Transparency of the event.
		/// </summary>
		public ITransparency Transparency
		{
			get { return TransparencyProperty.IsThisProperty(GetFirstProperty("TRANSP")); }
			set { SetProperty("TRANSP", value); }
		}
	}
}
