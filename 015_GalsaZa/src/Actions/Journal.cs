using System;

using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;
using CalendarValues;
using CalendarModel;

namespace Actions
{
	/// <summary>
	/// iCalendar Journal component.
	/// </summary>
	internal class Journal : ComponentBase2, IJournal
	{
		/// <summary>
		/// Holds the name of the iCalendar component. 
		/// </summary>
		public static readonly string ComponentName = "VJOURNAL";
	


		/// <summary>
		/// Constructs an instance of the class.
		/// </summary>
		public Journal()
			: base(ComponentName)
		{
		}

		/// <summary>
		/// Constructs an instance of the class.
		/// </summary>
		public Journal(string name)
			: base(name)
		{
		}


		/// <summary>
		/// Constructs raw property.
		/// </summary>
		/// <returns>IRawProperty.</returns>
		public override IRawProperty CreateRawProperty()
		{
			// Events and to-dos reuse this class. They pass their own component name through the
			// Journal(string) constructor, which replaces VJOURNAL.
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
		/// Gets or sets UID.
		/// </summary>
		public ITextProperty Uid
		{
			get { return CalendarTextProperty.Create(GetFirstProperty("UID")); }
			set { SetProperty("UID", value); }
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
		/// CLASS: Access classification of the component.
		/// </summary>
		public IClassification Classification
		{
			get { return ClassificationProperty.Create(GetFirstProperty("CLASS")); }
			set { SetProperty("CLASS", value); }
		}


		/// <summary>
		/// Created date.
		/// </summary>
		public IDate Created
		{
			get { return CalendarDate.Wrap(GetFirstProperty("CREATED")); }
			set { SetProperty("CREATED", value); }
		}


		/// <summary>
		/// Gets or sets DTSTART.
		/// </summary>
		public ICalDate StartDate
		{
			get { return CalendarDate.Wrap(GetFirstProperty("DTSTART")); }
			set { SetProperty("DTSTART", value); }
		}


		/// <summary>
		/// Last Modified Time.
		/// </summary>
		public IDate LastModified
		{
			get { return CalendarDate.Wrap(GetFirstProperty("LAST-MODIFIED")); }
			set { SetProperty("LAST-MODIFIED", value); }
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
		/// Gets or sets RECURRENCE-ID.
		/// </summary>
		public IRecurrenceId RecurrenceId
		{
			// global:: is needed because inside this class Attendees names the property below, not
			// the namespace.
			get { return global::Attendees.RecurrenceId.Create(GetFirstProperty("RECURRENCE-ID")); }
			set { SetProperty("RECURRENCE-ID", value); }
		}


		/// <summary>
		/// Version Control. Should increment each time an update is sent.
		/// </summary>
		public IInteger Sequence
		{
			// The setter only stores the value it is given. Nothing here increments it, so callers
			// must raise it themselves.
			get { return IntegerProperty.Create(GetFirstProperty("SEQUENCE")); }
			set { SetProperty("SEQUENCE", value); }
		}


		/// <summary>
		/// Status: The STATUS property defines the overall status or confirmation for the component.
		/// </summary>
		public IStatus Status
		{
			get { return StatusProperty.Create(GetFirstProperty("STATUS")); }
			set { SetProperty("STATUS", value); }
		}


		/// <summary>
		/// SUMMARY of the component.
		/// </summary>
		public ICalText Summary
		{
			get { return CalendarTextProperty.Create(GetFirstProperty("SUMMARY")); }
			set { SetProperty("SUMMARY", value); }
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
		/// RRULE: Recurrence rule of the component.
		/// </summary>
		public IRecurrenceRule RecurrenceRule
		{
			// global:: qualifies the type because the RecurrenceRule property shadows the class of
			// the same name in this namespace.
			get { return global::Actions.RecurrenceRule.Create(GetFirstProperty("RRULE")); }
			set { SetProperty("RRULE", value); }
		}


		/// <summary>
		/// Gets attachments.
		/// </summary>
		public IPropertyList<IMedia> Attachments
		{
			// Each read builds a new list wrapper over the ATTACH properties, with this component
			// as its owner.
			get { return new PropertyList<IMedia>(GetPropertyList("ATTACH"), 
					new Func<IRawProperty, IMedia>(Attachment.Create), this); }
		}


		/// <summary>
		/// Gets attendees.
		/// </summary>
		public IPropertyList<IAttendee> Attendees
		{
			get
			{
				// Each ATTENDEE becomes an IAttendee wrapper, unlike the plain URI lists of alarms
				// and free-busy reports.
				return new PropertyList<IAttendee>(GetPropertyList("ATTENDEE"), 
					new Func<IRawProperty, IAttendee>(global::Attendees.Attendee.Wrap), this);
			}
		}


		/// <summary>
		/// Gets categories.
		/// </summary>
		public IPropertyList<ICategories> Categories
		{
			get { return new PropertyList<ICategories>(GetPropertyList("CATEGORIES"), 
					new Func<IRawProperty, ICategories>(CategoriesProperty.Create), this); }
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
		/// Gets contacts.
		/// </summary>
		public ITextPropertyList<ICalText> Contacts
		{
			get
			{
				return new TextPropertyList<ICalText>(GetPropertyList("CONTACT"),
					new Func<IRawProperty, ICalText>(CalendarTextProperty.Create), this);
			}
		}


		/// <summary>
		/// Gets exception dates.
		/// </summary>
		public IPropertyList<ICalDateList> ExceptionDates
		{
			// Each EXDATE property holds a list of dates, so this is a list of lists.
			get { return new PropertyList<ICalDateList>(GetPropertyList("EXDATE"), 
					new Func<IRawProperty, ICalDateList>(CalendarDateList.Wrap), this); }
		}


		/// <summary>
		/// Gets request statuses.
		/// </summary>
		public IPropertyList<IRequestStatus> RequestStatuses
		{
			get
			{
				return new PropertyList<IRequestStatus>(GetPropertyList("REQUEST-STATUS"),
					new Func<IRawProperty, IRequestStatus>(RequestStatusProperty.Wrap), this);
			}
		}


		/// <summary>
		/// Gets related components.
		/// </summary>
		public IPropertyList<IRelatedTo> RelatedTo
		{
			get { return new PropertyList<IRelatedTo>(GetPropertyList("RELATED-TO"), 
					new Func<IRawProperty, IRelatedTo>(RelatedToProperty.Wrap), this); }
		}


		/// <summary>
		/// Gets recurrence dates.
		/// </summary>
		public IPropertyList<IRecurrenceList> RecurrenceDates
		{
			// RDATE values are kept apart from RRULE, and neither is expanded here.
			get { return new PropertyList<IRecurrenceList>(GetPropertyList("RDATE"), 
					new Func<IRawProperty, IRecurrenceList>(RecurrenceList.Create), this); }
		}
	}
}
