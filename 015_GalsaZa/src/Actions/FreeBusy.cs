using System;

using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;
using CalendarValues;
using CalendarModel;

namespace Actions
{
	/// <summary>
	/// Represents iCalendar free busy component.
	/// </summary>
	internal class FreeBusy : ComponentBase2, IFreeBusy
	{
		/// <summary>
		/// Holds component name.
		/// </summary>
		public static readonly string ComponentName = "VFREEBUSY";



		/// <summary>
		/// Constructs an instance of iCalendar free busy component.
		/// </summary>
		public FreeBusy()
			: base(ComponentName)
		{
		}



		/// <summary>
		/// Gets or sets UID.
		/// </summary>
		public ITextProperty Uid
		{
			// Free-busy reports define their own UID, DTSTAMP and Parent, since this class derives
			// from ComponentBase2 and not from Journal.
			get { return CalendarTextProperty.Create(GetFirstProperty("UID")); }
			set { SetProperty("UID", value); }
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
		/// Gets or sets DTSTAMP.
		/// </summary>
		public IDate DateStamp
		{
			get { return CalendarDate.Wrap(GetFirstProperty("DTSTAMP")); }
			set { SetProperty("DTSTAMP", value); }
		}


		/// <summary>
		/// Contact information about this free-busy report. 
		/// </summary>
		public ICalText Contact
		{
			get { return CalendarTextProperty.Create(GetFirstProperty("CONTACT")); }
			set { SetProperty("CONTACT", value); }
		}


		/// <summary>
		/// Gets or sets DTSTART.
		/// </summary>
		public IDate StartDate
		{
			// DTSTART and DTEND are typed IDate here, not the ICalDate used by journals and
			// events.
			get { return CalendarDate.Wrap(GetFirstProperty("DTSTART")); }
			set { SetProperty("DTSTART", value); }
		}


		/// <summary>
		/// Gets or sets DTEND.
		/// </summary>
		public IDate EndDate
		{
			get { return CalendarDate.Wrap(GetFirstProperty("DTEND")); }
			set { SetProperty("DTEND", value); }
		}


		/// <summary>
		/// Gets or sets ORGANIZER.
		/// </summary>
		public ICalAddress Organizer
		{
			get { return CalendarAddress.Wrap(GetFirstProperty("ORGANIZER")); }
			set { SetProperty("ORGANIZER", value); }
		}


		/// <summary>
		/// Gets or sets URL.
		/// </summary>
		public IUriProperty Url
		{
			get { return UriPropertyFactory.IsThisProperty(GetFirstProperty("URL")); }
			set { SetProperty("URL", value); }
		}


		/// <summary>
		/// Gets attendees.
		/// </summary>
		public ITextPropertyList<IUriProperty> Attendees
		{
			// Attendees here are plain URIs, not IAttendee wrappers.
			get { return new TextPropertyList<IUriProperty>(GetPropertyList("ATTENDEE"), 
				new Func<IRawProperty, IUriProperty>(UriPropertyFactory.IsThisProperty), this); }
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
		/// Gets free busy time periods.
		/// </summary>
		public IPropertyList<IFreeBusyTime> FreeBusyTimes
		{
			get
			{
				// Each FREEBUSY property becomes one IFreeBusyTime. The list wrapper is rebuilt on
				// every read, with this report as its owner.
				return new PropertyList<IFreeBusyTime>(GetPropertyList("FREEBUSY"),
					new Func<IRawProperty, IFreeBusyTime>(FreeBusyTimeProperty.Create), this);
			}
		}


		/// <summary>
		/// Gets request statuses.
		/// </summary>
		public IPropertyList<IRequestStatus> RequestStatuses
		{
			get
			{
				// Uses the same REQUEST-STATUS wrapper as Journal.
				return new PropertyList<IRequestStatus>(GetPropertyList("REQUEST-STATUS"), 
					new Func<IRawProperty, IRequestStatus>(RequestStatusProperty.Wrap), this);
			}
		}
	}
}
