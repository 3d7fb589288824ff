/*
 * Exposes a FREEBUSY property's value as a list of TimePeriod items through
 * TimePeriodListProperty, which parses them from and saves them to the raw property's text.
 */
namespace CalendarModel
{
    using System.Collections.Generic;
	using System.Collections;
    using Actions;
    using CalendarValues;
    using GalsaZa.Collab;
    using GalsaZa.Collab.Calendar;

	/// <summary>
	/// Represents Free/Busy time.
	/// </summary>
	internal class FreeBusyTimeProperty : ParameterizedProperty, IFreeBusyTime, IProperty, IFreeBusyParam
	{
		private FreeBusyTimeProperty(IRawProperty prop) : base(prop)
		{
			RawProperty = prop;
		}

		public static FreeBusyTimeProperty Create(IRawProperty prop)
		{
			return prop == null ? null : new FreeBusyTimeProperty(prop);
		}

		#region IFreeBusyTime Members

		/// <summary>
		/// The time(s) that the calendar user is free or busy.
		/// </summary>
		public IList<TimePeriod> Periods
		{
			get
			{
				// Each read builds a new list over the current raw property; it does not return a
				// cached list.
				return new TimePeriodListProperty(this.Raw, this.Component);
			}
			set
			{
				if (value == null || value.Count == 0)
				{
					this.Raw.RawValue = string.Empty;
				}
				else
				{
				    // Clearing the text first means the new list parses no items, so the given
				    // periods replace the old ones instead of joining them.
				    this.Raw.RawValue = string.Empty;
				    var freeBusyCollection = new TimePeriodListProperty(this.Raw, this.Component);
                    freeBusyCollection.AddItems(value);
				}
			}
		}

		#endregion
	}
}
