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

        [Fact]
        public void IanaZonesConvertInSummerAndWinter()
        {
            DateTime summer = new DateTime(2024, 7, 1, 12, 0, 0, DateTimeKind.Utc);
            DateTime winter = new DateTime(2024, 1, 15, 12, 0, 0, DateTimeKind.Utc);
            TimeZoneInfo berlin = TimeZoneDatabase.GetTimeZone("Europe/Berlin");
            TimeZoneInfo newYork = TimeZoneDatabase.GetTimeZone("America/New_York");

            Assert.Equal(14, TimeZoneInfo.ConvertTimeFromUtc(summer, berlin).Hour);
            Assert.Equal(13, TimeZoneInfo.ConvertTimeFromUtc(winter, berlin).Hour);
            Assert.Equal(8, TimeZoneInfo.ConvertTimeFromUtc(summer, newYork).Hour);
            Assert.Equal(7, TimeZoneInfo.ConvertTimeFromUtc(winter, newYork).Hour);
        }
    }
}
