/*
 * Presents a raw DURATION value as a nullable TimeSpan for IDuration, converting in both
 * directions with ValueConverter; Create returns null for a null raw property.
 */
namespace Actions
{
	using System;
	using CalendarValues;
	using GalsaZa.Collab;
	using GalsaZa.Collab.Calendar;

	/// <summary>
	/// Represent iTip time span.
	/// </summary>
	internal class DurationProperty : BaseProperty, IDuration, ITextProperty, IProperty
	{
        private IRawProperty m_prop;

        public DurationProperty(IRawProperty prop) : base(prop)
        {
            m_prop = prop;
        }
		public static DurationProperty Create(IRawProperty prop)
		{
			return prop == null ? null : new DurationProperty(prop);
		}

		#region IDurationType Members

		TimeSpan? IDuration.Value
		{
			get
			{
				TimeSpan value;
				// Text that cannot be parsed, including an empty value, reads as null instead of
				// throwing.
				if(!ValueConverter.TryParseDuration(this.Raw.RawValue, out value))
				{
					return null;
				}
                return value;
			}
			set
			{
				// A null TimeSpan formats as an empty string, which blanks the raw value.
				this.Raw.RawValue = ValueConverter.FormatDuration(value);
			}
		}

		#endregion
	}
}
