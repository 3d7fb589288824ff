using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;
using Actions;
using CalendarModel;

namespace Attendees
{
	/// <summary>
	/// Represents iCalendar todo component.
	/// </summary>
	internal class ToDoComponent : EventBaseComponent, IToDo
	{
		/// <summary>
		/// Holds component name.
		/// </summary>
		public static readonly string ComponentName4 = "VTODO";


		/// <summary>
		/// Constructs an instance of the class.
		/// </summary>
		public ToDoComponent()
			: base(ComponentName4)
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
		/// PERCENT-COMPLETE. Percent progress completed.
		/// </summary>
		public IInteger PercentComplete
		{
			get { return IntegerProperty.Create(GetFirstProperty("PERCENT-COMPLETE")); }
			// The value is stored as given. No 0 to 100 range check happens here.
			set { SetProperty("PERCENT-COMPLETE", value); }
		}


		/// <summary>
		/// COMPLETED.	Date todo was completed.
		/// </summary>
		public IDate Completed
		{
			get { return CalendarDate.Wrap(GetFirstProperty("COMPLETED")); }
			set { SetProperty("COMPLETED", value); }
		}


		/// <summary>
		/// DUE - Date todo is due.
		/// </summary>
		public ICalDate Due
		{
			get { return CalendarDate.Wrap(GetFirstProperty("DUE")); }
			// DUE is typed ICalDate like DTSTART, while COMPLETED is a plain IDate.
			set { SetProperty("DUE", value); }
		}
	}
}
