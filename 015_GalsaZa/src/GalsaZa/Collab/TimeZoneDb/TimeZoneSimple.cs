using System.Collections.Generic;

namespace GalsaZa.Collab.TimeZoneDb
{
    /// <summary>
    /// A time zone as a list of standard and daylight rules.
    /// </summary>
    internal class TimeZoneSimple
    {
        public string TimeZoneId { get; set; }

        public List<ZoneRuleSimple> StandardRules { get; } = new List<ZoneRuleSimple>();

        public List<ZoneRuleSimple> DaylightRules { get; } = new List<ZoneRuleSimple>();
    }
}
