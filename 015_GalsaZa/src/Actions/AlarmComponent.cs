using System;

using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;
using CalendarValues;
using CalendarModel;

namespace Actions
{
	/// <summary>
	/// Calendar iCalendar alarm (IAlarm) component implementation.
	/// </summary>
	internal class AlarmComponent : ComponentBase2, IAlarm
	{
		/// <summary>
		/// Holds component name value for the VALARM iCalendar component.
		/// </summary>
		public static readonly string ComponentName = "VALARM";


		/// <summary>
		/// Constructs an instance of the class. Sets the name of the component.
		/// </summary>
		public AlarmComponent()
			: base(ComponentName)
		{ }

		/// <summary>
		/// Constructs raw property.
		/// </summary>
		/// <returns>IRawProperty.</returns>
		public override IRawProperty CreateRawProperty()
		{
			// This returns the same escaped raw property type as ComponentBase2, so alarm
			// properties are stored in escaped form like those of the other components.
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
			// The value is stored as given. This class never sets it itself, so it stays null
			// until a caller assigns it.
			set { parent = value; }
		}


		/// <summary>
		/// Required. Defines the action to be invoked when the alarm is triggered.
		/// </summary>
		public IAction Action
		{
			get { return ActionProperty.Wrap(GetFirstProperty("ACTION")); }
			set { SetProperty("ACTION", value); }
		}


		/// <summary>
		/// Optional. Defines the number of times to repeat the alarm.
		/// </summary>
		public IInteger Repeat
		{
			get { return IntegerProperty.Create(GetFirstProperty("REPEAT")); }
			set { SetProperty("REPEAT", value); }
		}


		/// <summary>
		/// Optional. Defines the waiting time before repeating.
		/// </summary>
		public IDuration Duration
		{
			get { return DurationProperty.Create(GetFirstProperty("DURATION")); }
			set { SetProperty("DURATION", value); }
		}


		/// <summary>
		/// Required. Defines when the alarm should be triggered.
		/// </summary>
		public ITrigger Trigger
		{
			// Each read builds a new wrapper around the raw TRIGGER property. Changes go through
			// SetProperty.
			get { return TriggerProperty.IsThisProperty(GetFirstProperty("TRIGGER")); }
			set { SetProperty("TRIGGER", value); }
		}


		/// <summary>
		/// Description of the alarm. For email alarm, it provides email message body.
		/// </summary>
		public ICalText Description
		{
			get { return CalendarTextProperty.Create(GetFirstProperty("DESCRIPTION")); }
			set { SetProperty("DESCRIPTION", value); }
		}


		/// <summary>
		/// Summary of the alarm. May be used as email subject.
		/// </summary>
		public ICalText Summary
		{
			get { return CalendarTextProperty.Create(GetFirstProperty("SUMMARY")); }
			set { SetProperty("SUMMARY", value); }
		}

		/// <summary>
		/// Gets alarm attachments.
		/// </summary>
		public IPropertyList<IMedia> Attachments
		{
			// Each read builds a new list wrapper over the ATTACH properties, with this alarm as
			// its owner.
			get { return new PropertyList<IMedia>(GetPropertyList("ATTACH"), 
					new Func<IRawProperty, IMedia>(Attachment.Create), this); }
		}


		/// <summary>
		/// Gets alarm attendees.
		/// </summary>
		public ITextPropertyList<IUriProperty> Attendees
		{
			// Attendees here are plain URIs, not the IAttendee wrappers that Journal uses.
			get { return new TextPropertyList<IUriProperty>(GetPropertyList("ATTENDEE"), 
				new Func<IRawProperty, IUriProperty>(UriPropertyFactory.IsThisProperty), this); }
		}
	}
}
