using System;

using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;
using Actions;
using CalendarValues;

namespace CalendarModel
{
	/// <summary>
	/// Represents iCalendar EventBaseComponent.
	/// </summary>
	internal abstract class EventBaseComponent : Journal, IEventBase
	{
		/// <summary>
		/// Holds an empty component name.
		/// </summary>
		public static readonly string ComponentName2 = "";

		/// <summary>
		/// Constructs an instance of the base event component.
		/// </summary>
		/// <param name="name">Name of the iCalendar component.</param>
		public EventBaseComponent(string name)
			: base(name)
		{
		}


		/// <summary>
		/// DURATION of the component.
		/// </summary>
		public IDuration Duration
		{
			// Events and to-dos inherit every Journal property through this class. The DTEND and
			// DUE setters in the subclasses leave DURATION untouched.
			get { return DurationProperty.Create(GetFirstProperty("DURATION")); }
			set { SetProperty("DURATION", value); }
		}


		/// <summary>
		/// DESCRIPTION of the component.
		/// </summary>
		public ICalText Description
		{
			get { return CalendarTextProperty.Create(GetFirstProperty("DESCRIPTION")); }
			set { SetProperty("DESCRIPTION", value); }
		}


		/// <summary>
		/// GEO. Geographic position.
		/// </summary>
		public IGeo Geo
		{
			get { return GeoProperty.Create(GetFirstProperty("GEO")); }
			set { SetProperty("GEO", value); }
		}


		/// <summary>
		/// LOCATION of the component.
		/// </summary>
		public ICalText Location
		{
			get { return CalendarTextProperty.Create(GetFirstProperty("LOCATION")); }
			set { SetProperty("LOCATION", value); }
		}


		/// <summary>
		/// PRIORITY of the component.
		/// </summary>
		public IInteger Priority
		{
			get { return IntegerProperty.Create(GetFirstProperty("PRIORITY")); }
			set { SetProperty("PRIORITY", value); }
		}


		/// <summary>
		/// Equipment or resources required for the event.
		/// </summary>
		public IPropertyList<IResources> Resources
		{
			get { return new PropertyList<IResources>(GetPropertyList("RESOURCES"),
				new Func<IRawProperty, IResources>(ResourcesProperty.Wrap), this); }
		}

		/// <summary>
		/// Container for iCalendar Alarm components.
		/// </summary>
		public IComponentList<IAlarm> Alarms
		{
			// Only VALARM children that implement IAlarm are listed. AlarmComponent is passed as
			// the concrete type for the list.
			get { return ClearComponents<IAlarm, AlarmComponent>(AlarmComponent.ComponentName); }
		}
	}
}
