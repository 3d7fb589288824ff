/*
 * Reads and writes the parts of a recurrence rule held as one raw text of KEY=VALUE pairs joined
 * by semicolons, such as FREQ=WEEKLY;COUNT=5. Every getter and setter reparses the whole text
 * through ToDictionary, and every setter that changes something rebuilds it through SetDictionary,
 * so no parsed state is kept between calls. Setters check numeric lists against their ranges
 * before writing, and a null argument removes the part. Getters of list parts return an empty
 * array for a missing part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalendarModel;
using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;

namespace Actions
{
	/// <summary>
	/// RRULE property.
	/// </summary>
	internal class RecurrenceRule : BaseProperty, IRecurrenceRule, IProperty
    {
		private IRawProperty _rawProp;

		/// <summary>
        /// Initializes a new instance of the <see cref="RecurrenceRule"/> class.
        /// </summary>
        /// <param name="prop">Property.</param>
        public RecurrenceRule(IRawProperty prop) : base(prop)
        {
			_rawProp = prop;
        }

		/// <exclude />
		public static RecurrenceRule Create(IRawProperty prop)
        {
			if(prop is null)
            {
				return null;
            }
			return new RecurrenceRule(prop);
        }

		FrequencyType IRecurrenceRule.Frequency { get { return GetFrequency(); } set { SetFrequency(value); } }

		Date IRecurrenceRule.Until { get { return GetUntil(); } set { SetUntil(value); } }

		ushort[] IRecurrenceRule.ByMinute { get { return GetByMinute(); } set { SetByMinute(value); } }

		ushort[] IRecurrenceRule.ByHour { get { return GetByHour(); } set { SetByHour(value); } }

		DayRule[] IRecurrenceRule.ByDay { get { return GetByDay(); } set { SetByDay(value); } }

		short[] IRecurrenceRule.ByMonthDay { get { return GetByMonthDay(); } set { SetByMonthDay(value); } }

		ushort[] IRecurrenceRule.ByMonth { get { return GetByMonth(); } set { SetByMonth(value); } }

		public FrequencyType GetFrequency()
        {
			string strFreq = this.GetPart("FREQ");
			if (string.IsNullOrEmpty(strFreq)) return null;
			return new FrequencyType(strFreq, -1);
        }

        public void SetFrequency(FrequencyType value)
        {
			if (value == null)
            {
				this.RemovePart("FREQ");
				return;
            }
			this.SetPart("FREQ", value.Name);
        }

		public uint? GetInterval()
        {
			string strInterval = this.GetPart("INTERVAL");

			// A missing or unparseable INTERVAL reads as 1, so this getter never returns null even
			// though its type allows it.
			if (!uint.TryParse(strInterval, out uint value)) return 1;
			return value;
        }

        public void SetInterval(uint? value)
        {
			if (!value.HasValue)
            {
				this.RemovePart("INTERVAL");
				return;
			}

			this.SetPart("INTERVAL", value.Value.ToString());
        }

		public Date GetUntil()
        {
			string strDate = this.GetPart("UNTIL");
			if (string.IsNullOrEmpty(strDate)) return null;

			// The UNTIL text goes into a temporary raw property so Date can read it like a
			// standalone date property; a VALUE part, if present, becomes its VALUE parameter.
			IRawProperty dateRawProperty = new EscapedRawProperty();
			dateRawProperty.RawValue = strDate;

			string dateValueType = this.GetPart("VALUE");
			
			if (!string.IsNullOrEmpty(dateValueType))
			{
				dateRawProperty.Parameters["VALUE"] = new string[] { dateValueType };
			}

			// Any failure while building the Date yields null instead of an exception.
			try
			{
				return new Date(dateRawProperty);
			}
			catch
			{
				return null;
			}
		}

        public void SetUntil(Date value)
        {
			if(value is null)
            {
				this.RemovePart("UNTIL");
				this.RemovePart("VALUE");
				return;
            }


			// The date is formatted by assigning it to a date wrapper over an empty raw property;
			// only the wrapper's resulting raw text is stored as UNTIL, not its parameters.
			ICalDate calDate = CalendarDate.Wrap(new EscapedRawProperty());
			((IDate)calDate).Value = value;

			this.SetPart("UNTIL", ((IProperty)calDate).RawProperty.RawValue);
		}

		public uint? GetCount()
		{
			string strCount = this.GetPart("COUNT");
			// Absent or unparseable COUNT yields null; unlike INTERVAL there is no default.
			if (!uint.TryParse(strCount, out uint value)) return default(uint?);
			return value;
		}

        public void SetCount(uint? value)
        {
			if(!value.HasValue)
            {
				this.RemovePart("COUNT");
				return;
            }

			string strCount = value.HasValue ? value.Value.ToString() : string.Empty;
			this.SetPart("COUNT", strCount);
		}

        public ushort[] GetBySecond()
        {
			string strSeconds = this.GetPart("BYSECOND");
			// An empty array passed to the setter writes BYSECOND= with no value, which reads back
			// here as an empty array again.
			if (string.IsNullOrEmpty(strSeconds)) return new ushort[0];

			return ParseUnsignedIntParts(strSeconds);
		}

        public void SetBySecond(ushort[] value)
        {
            if (value is null )
            {
				this.RemovePart("BYSECOND");
				return;
            }

			// The range is checked before anything is written, so an out-of-range entry throws
			// ArgumentOutOfRangeException and leaves the raw text unchanged; bounds are inclusive
			// and seconds allow 60.
			ValidateUnsignedIntParts(value, 0, 60);
			this.SetPart("BYSECOND", string.Join(",", value.Select(x => x.ToString()).ToArray()));
		}

        public ushort[] GetByMinute()
        {
			string strMinutes = this.GetPart("BYMINUTE");
			if (string.IsNullOrEmpty(strMinutes)) return new ushort[0];

			return ParseUnsignedIntParts(strMinutes);
		}

        public void SetByMinute(ushort[] value)
        {
			if(value is null )
            {
				this.RemovePart("BYMINUTE");
				return;
            }

			ValidateUnsignedIntParts(value, 0, 59);
			this.SetPart("BYMINUTE", string.Join(",", value.Select(x => x.ToString()).ToArray()));
		}

        public ushort[] GetByHour()
        {
			string strHours = this.GetPart("BYHOUR");
			if (string.IsNullOrEmpty(strHours)) return new ushort[0];
			return ParseUnsignedIntParts(strHours);
		}

        public void SetByHour(ushort[] value)
        {
            if(value is null)
            {
				this.RemovePart("BYHOUR");
				return;
            }

			ValidateUnsignedIntParts(value, 0, 23);
			this.SetPart("BYHOUR", string.Join(",", value.Select(x => x.ToString()).ToArray()));
		}

        public DayRule[] GetByDay()
        {
			string strDays = this.GetPart("BYDAY");
			if (string.IsNullOrEmpty(strDays)) return new DayRule[0];

			List<DayRule> result = new List<DayRule>();
			// Empty entries from doubled commas are dropped here, whereas the numeric parsers turn
			// them into 0.
			string[] days = strDays.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string dayValue in days)
            {
				DayRule day = null;
				// The result of TryParse is ignored, so an entry that fails to parse still adds
				// whatever value it left in day, keeping one slot per entry.
				DayRule.TryParse(dayValue.Trim(), out day);
				result.Add(day);
			}

			return result.ToArray();
		}

        public void SetByDay(DayRule[] value)
        {
            if (value is null)
            {
				this.RemovePart("BYDAY");
				return;
            }

			// Only rules with an occurrence are checked, by absolute value, so -1 and 53 pass
			// while 0 or 54 throw; an occurrence of short.MinValue makes Math.Abs throw
			// OverflowException.
			ValidateIntParts(value.Where(x => x != null && (x.Occurrence.HasValue)).Select(x => Math.Abs(x.Occurrence.Value)), 1, 53);
			// Null rules are skipped, and a rule without an occurrence writes only the formatted
			// day, because an empty nullable formats as an empty string; an occurrence of -1
			// writes -1 before the day.
			var weekNumbers = String.Join(",", value.Where(x => x != null ).Select(x => x.Occurrence.ToString() + DayRule.FormatDayOfWeek(x.Day)).ToArray());
			this.SetPart("BYDAY", weekNumbers);
		}

        public short[] GetByMonthDay()
        {
			string strDayNumbers = this.GetPart("BYMONTHDAY");
			if (string.IsNullOrEmpty(strDayNumbers)) return new short[0];
			return ParseSignedIntParts(strDayNumbers);
		}

        public void SetByMonthDay(short[] value)
        {
            if (value is null)
            {
				this.RemovePart("BYMONTHDAY");
				return;
            }

			// The check uses absolute values, so -31 to -1 and 1 to 31 pass and 0 throws.
			ValidateIntParts(value.Select(x => Math.Abs(x)), 1, 31);
			this.SetPart("BYMONTHDAY", string.Join(",", value.Select(x => x.ToString()).ToArray()));
		}

        public short[] GetByYearDay()
        {
			string strYeatDayNumbers = this.GetPart("BYYEARDAY");
			if (string.IsNullOrEmpty(strYeatDayNumbers)) return new short[0];

			return ParseSignedIntParts(strYeatDayNumbers);
		}

        public void SetByYearDay(short[] value)
        {
            if (value is null)
            {
				this.RemovePart("BYYEARDAY");
				return;
            }

			ValidateIntParts(value.Select(x => Math.Abs(x)), 1, 366);
			this.SetPart("BYYEARDAY", string.Join(",", value.Select(x => x.ToString()).ToArray()));
		}

        public short[] GetByWeekNo()
        {
			string strWeekNumbers = this.GetPart("BYWEEKNO");
			if (string.IsNullOrEmpty(strWeekNumbers)) return new short[0];
			return ParseSignedIntParts(strWeekNumbers);
		}

        public void SetByWeekNo(short[] value)
        {
            if (value is null )
            {
				this.RemovePart("BYWEEKNO");
				return;
            }

			ValidateIntParts(value.Select(x => Math.Abs(x)), 1, 53);
			this.SetPart("BYWEEKNO", string.Join(",", value.Select(x => x.ToString()).ToArray()));
        }

        public ushort[] GetByMonth()
        {
			string strMonthNumbers = this.GetPart("BYMONTH");
			if (string.IsNullOrEmpty(strMonthNumbers)) return new ushort[0];
			return ParseUnsignedIntParts(strMonthNumbers);
		}

        public void SetByMonth(ushort[] value)
        {
			if(value is null)
            {
				this.RemovePart("BYMONTH");
				return;
            }

			ValidateUnsignedIntParts(value, 1, 12);
            this.SetPart("BYMONTH", string.Join(",", value.Select(x => x.ToString()).ToArray()));
		}

        public DayOfWeek? GetWeekStart()
        {
			string result = this.GetPart("WKST");
            try
            {
				// When WKST is absent GetPart returns null and Trim throws; that exception, like a
				// parse failure, is caught and reported as null.
				return DayRule.ParseDayOfWeek(result.Trim());
			}
            catch
            {
				return null;				
            }
        }

        public void SetWeekStart(DayOfWeek? value)
        {
			if (!value.HasValue)
            {
				this.RemovePart("WKST");
				return;
            }

			this.SetPart("WKST", DayRule.FormatDayOfWeek(value.Value));
        }

        public short[] GetBySetPos()
        {
			string strPositions = this.GetPart("BYSETPOS");
			if (string.IsNullOrEmpty(strPositions)) return new short[0];
			return ParseSignedIntParts(strPositions);
		}

        public void SetBySetPos(short[] value)
        {
			if(value is null)
            {
				this.RemovePart("BYSETPOS");
				return;
            }

			ValidateIntParts(value.Select(x => Math.Abs(x)), 1, 366);
			this.SetPart("BYSETPOS", string.Join(",", value.Select(x => x.ToString()).ToArray()));
		}

		private Dictionary<string, string> ToDictionary()
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			// Parts are split on each semicolon; a part with no '=' is skipped and so disappears
			// on the next write, and for X=1=2 only 1 is kept.
			string[] parts = this.Raw.RawValue.Split(new char[] { ';' });

			foreach (string partValue in parts)
			{
				string[] keyValue = partValue.Split(new char[] { '=' });

				if(keyValue.Length < 2)
                {
					continue;
                }

				// Keys compare case-sensitively and the first occurrence wins, so a repeated key
				// is dropped the next time the text is rebuilt.
				if(!result.ContainsKey(keyValue[0])) result.Add(keyValue[0], keyValue[1]);
			}

			return result;
		}

		private void SetDictionary(Dictionary<string, string> partsDictionary)
		{
			var sb = new StringBuilder();
            foreach (var part in partsDictionary)
            {
				// Each pair is written with a trailing semicolon that is cut after the loop,
				// giving FREQ=DAILY;COUNT=5; an empty dictionary leaves an empty raw value.
				sb.AppendFormat("{0}={1};", part.Key, part.Value);
            }
			if (sb.Length > 0) sb.Length -= 1;
			Raw.RawValue = sb.ToString();
		}

		private string GetPart(string partName)
        {
			Dictionary<string, string> parts = this.ToDictionary();
			if (!parts.TryGetValue(partName, out string result)) return null;
			return result;
		}

		private void SetPart(string partName, string partValue)
        {
			Dictionary<string, string> parts = this.ToDictionary();

			if(!parts.ContainsKey(partName))
            {
				// A null value is stored as an empty string, giving KEY= in the text.
				parts.Add(partName, string.Empty);
			}
			parts[partName] = partValue ?? string.Empty;
			this.SetDictionary(parts);
		}

		private void RemovePart(string partName)
		{
			Dictionary<string, string> parts = this.ToDictionary();
			// Returning early leaves the raw text untouched, so removing an absent part never
			// rewrites it.
			if (!parts.ContainsKey(partName)) return;
			parts.Remove(partName);
			this.SetDictionary(parts);
		}

		private void ValidateUnsignedIntParts(IEnumerable<ushort> values, int fromValue, int toValue)
        {
            foreach (ushort value in values)
            {
				if (value < fromValue || value > toValue) throw new ArgumentOutOfRangeException();
			}
		}


		private void ValidateIntParts(IEnumerable<short> values, int fromValue, int toValue)
		{
			foreach (short value in values)
			{
				if (value < fromValue || value > toValue) throw new ArgumentOutOfRangeException();
			}
		}

		private ushort[] ParseUnsignedIntParts(string strValue)
        {
			return strValue.Split(new char[] { ',' }).Select(x => {
				// An entry that fails to parse, including an empty one or a value above 65535,
				// becomes 0 rather than being skipped, so 5,x,7 reads as 5,0,7.
				return ushort.TryParse(x.Trim(), out ushort value) ? value : default(ushort);

			}).ToArray();
		}

		private short[] ParseSignedIntParts(string strValue)
		{
			return strValue.Split(new char[] { ',' }).Select(x =>
			{
				// Signed parts follow the same rule: -3,abc reads as -3,0, and values outside the
				// short range also become 0.
				return short.TryParse(x.Trim(), out short value) ? value : default(short);
			}).ToArray();
		}
	}
}
