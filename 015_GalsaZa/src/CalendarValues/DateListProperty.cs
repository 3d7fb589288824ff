/*
 * Keeps a list of Date values in step with comma-separated raw text. Parsing builds each Date from
 * a temporary raw property that shares the original parameters. Saving joins the dates back and
 * sets or removes the VALUE=DATE parameter.
 */
namespace CalendarValues
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Actions;
    using GalsaZa.Collab;

	/// <summary>
	/// Property that holds a list of dates.
	/// </summary>
	internal class DateListProperty : RawPropertyList<Date>
	{
		public DateListProperty(IRawProperty prop, IComponent comp = null) : base(prop, comp)
		{
		}

		protected override void SaveItems()
		{
			this.rawProperty.RawValue = String.Join(",", this.Where(i => i != null).Select(i=>i.MergeValues()).ToArray()).TrimStart(',');

			var lastValue = this.LastOrDefault(i => i != null);
			if (lastValue != null)
			{
				// Only the last non-null date decides the VALUE parameter. A list that mixes
				// date-only and date-time entries is therefore marked by its final entry.
				bool onlyDates = lastValue.Components == DateComponents.Date;

				if (onlyDates)
					this.rawProperty.Parameters["VALUE"] = new string[] { "DATE" };
				else
					this.rawProperty.Parameters.Remove("VALUE");
			}
		}

		protected override List<Date> ParseItems()
		{
			var retVal = new List<Date>();

			ParameterList pList = this.rawProperty.Parameters;

			string[] values = this.rawProperty.RawValue.Split(',');
			foreach (var item in values)
			{
                // Any entry that the Date constructor rejects is skipped, so one bad entry drops
                // out without failing the whole list.
                IRawProperty iRawProperty = new EscapedRawProperty() { Parameters = pList, RawValue = item };
                try
                {
                    retVal.Add(new Date(iRawProperty));
                }
                catch
                {
                }
			}

			return retVal;
		}
	}
}
