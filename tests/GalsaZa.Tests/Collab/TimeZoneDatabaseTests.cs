using System;
using System.Linq;
using GalsaZa.Collab.Calendar;
using Xunit;

namespace GalsaZa.Tests.Collab
{
    public class TimeZoneDatabaseTests
    {
        [Fact]
        public void IanaAndSystemIdsMapBothWays()
        {
            Assert.Equal("W. Europe Standard Time", TimeZoneDatabase.IanaToSystem("Europe/Berlin"));
            Assert.Contains("America/New_York", TimeZoneDatabase.SystemToIana("Eastern Standard Time"));
            Assert.Contains("Europe/Rome", TimeZoneDatabase.SystemToIana(TimeZoneDatabase.IanaToSystem("Europe/Rome")));
            Assert.Throws<TimeZoneNotFoundException>(() => TimeZoneDatabase.IanaToSystem("Mars/Olympus_Mons"));
        }
    }
}
