using System;
using System.Collections.Generic;
using System.Linq;

using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;
using CalendarValues;

namespace Actions
{
	/// <summary>
	/// Represents custom iCalendar component. 
	/// </summary>
	internal class ComponentBase2 : DefaultComponent
	{
		/// <summary>
		/// Constructs an instance of ComponentBase2 class.
		/// </summary>
		/// <param name="name">Type of iCalendar component.</param>
		public ComponentBase2(string name)
			: base(name)
		{
		}



		/// <summary>
		/// Constructs raw property.
		/// </summary>
		/// <returns>IRawProperty.</returns>
		public override IRawProperty CreateRawProperty()
		{
			// Every component class shown here returns this same escaped raw property type.
			return new EscapedRawProperty();
		}

		/// <summary>
		/// Constructs a custom component instance.
		/// </summary>
		/// <param name="delimiter">Delimiter lines.</param>
		/// <returns>IComponent.</returns>
		public override IComponent CreateCustomComponent(string delimiter)
		{
			// A null, empty or whitespace-only delimiter gives ArgumentException. The delimiter is
			// not trimmed, so a name with spaces around it is kept with them.
			if (delimiter == null || String.IsNullOrEmpty(delimiter.Trim())) throw new ArgumentException("Delimiter string can't be empty");

			return new ComponentBase2(delimiter);
		}


		/// <summary>
		/// Returns a list of certain type of iCalendar nested components.
		/// </summary>
		/// <typeparam name="T">Type of iCalendar component.</typeparam>
		/// <typeparam name="Impl">Implementation of type of iCalendar component.</typeparam>
		/// <param name="delimiter">Delimiter lines.</param>
		/// <returns>IComponentList.</returns>
		protected IComponentList<T> ClearComponents<T, Impl>(string delimiter)
			where T : class, IComponent
			where Impl : T, new()
		{
			ComponentList<T, Impl> list = new ComponentList<T, Impl>();
			list.Container = this;

			IList<IComponent> components;
			if (!Components.TryGetValue(delimiter, out components))
			{
				// A name with no entry gives an empty list, and Components gets no new entry.
				// Stored components that are not T are skipped by OfType.
				components = new List<IComponent>();
			}
			list.AddRange(components.OfType<T>());
			
			return list;
		}
	}
}
