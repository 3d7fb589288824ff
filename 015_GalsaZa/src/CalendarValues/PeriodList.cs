using System;
using System.Collections.Generic;
using System.Linq;
using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;

namespace CalendarValues
{
    /// <summary>
    /// Represents list of PERIOD values, which are separated by comma.
    /// </summary>
    internal class PeriodList : RawPropertyList<TimePeriod>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PeriodList"/> class.
        /// </summary>
        /// <param name="param">Property.</param>
        /// <param name="component">Component to which property belongs. May be null.</param>
        public PeriodList(IRawProperty param, IComponent component = null) : base(param, component)
        { }

        /// <summary>
        /// Updates the property value according to the list.
        /// </summary>
        protected override void SaveItems()
        {
            // Skips null periods and those with no start, end or duration, so such entries stay in
            // the list but are not written.
            rawProperty.RawValue = string.Join(",",
                 this.Where(x => x != null && (x.Start != null || x.End != null || x.Duration.HasValue))
                 .Select(x => x.FormatPeriod()).ToArray()).TrimStart(new char[] { ',' });

            // Update value type.
            rawProperty.Parameters["VALUE"] = new string[] { "PERIOD" };
        }

        /// <summary>
        /// Gets the periods stored in the property.
        /// </summary>
        protected override List<TimePeriod> ParseItems()
        {
            List<TimePeriod> retval = new List<TimePeriod>();
            if (string.IsNullOrEmpty(rawProperty.RawValue)) return retval;
            string[] values = rawProperty.RawValue.Split(new char[] { ','});

            foreach (string value in values)
            {
                TimePeriod element = null;
                // Entries that fail to parse are dropped, and the next save writes back only the
                // parsed ones.
                if (TimePeriod.TryParse(value, out element))
                    retval.Add(element);
            }
            return retval;
        }
    }
}
