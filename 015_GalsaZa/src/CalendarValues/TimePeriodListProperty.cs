/*
 * Keeps a list of TimePeriod values in step with comma-separated raw text. Parsing skips entries
 * that TimePeriod.TryParse rejects. Saving first requires every start and end to be UTC, then
 * joins the formatted periods.
 */
namespace CalendarValues
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using GalsaZa.Collab;
    using GalsaZa.Collab.Calendar;

    internal class TimePeriodListProperty : RawPropertyList<TimePeriod>
    {
        public TimePeriodListProperty(IRawProperty prop, IComponent comp = null) : base(prop, comp)
        {
        }

        protected override void SaveItems()
        {
            // Check to make sure all dates are UTC.
            this.CheckUtc(this);

            // Null periods, and periods with no start, end or duration, are left out of the saved
            // text.
            this.rawProperty.RawValue = String.Join(",", this.Where(i => i != null && (i.Start != null || i.End != null || i.Duration.HasValue)).Select(i => i.FormatPeriod()).ToArray()).TrimStart(',');
        }

    	protected override List<TimePeriod> ParseItems()
    	{
			var retVal = new List<TimePeriod>();

			// Empty or null raw text yields an empty list without splitting.
			if (string.IsNullOrEmpty(this.rawProperty.RawValue))
				return retVal;

			else
			{
				string[] values = this.rawProperty.RawValue.Split(',');
				foreach (var item in values)
				{
				    TimePeriod period = null;
				    if (TimePeriod.TryParse(item, out period))
				        retVal.Add(period);
				}

			    return retVal;
			}
    	}

        private void CheckUtc(IEnumerable<TimePeriod> periods)
        {
            // A start or end whose Kind is Local or Unspecified makes saving throw before RawValue
            // is changed.
            if (periods.Any(p => p != null && ((p.Start != null && p.Start.DateVal.Kind != DateTimeKind.Utc) || (p.End != null && p.End.DateVal.Kind != DateTimeKind.Utc))))
            {
                throw new ArgumentException("All DateTime values must be in UTC format");
            }
        }
    }
}
