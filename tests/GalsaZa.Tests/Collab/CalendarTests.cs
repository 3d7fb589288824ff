/*
 * Tests how vFormatter reads and writes iCalendar 2.0 and vCalendar 1.0 text, and how setting
 * typed values on parsed components changes their text properties. The round-trip tests parse a
 * fixed text, check its components, properties and parameters, then serialize it and look for
 * fragments of the output. The other tests use Single to build a calendar holding one component,
 * and Typed to read one of that component's typed properties by name. They then set a new value
 * and check the property's RawValue, which shows the text written for it.
 */
using System.Linq;
using GalsaZa.Collab;
using GalsaZa.Collab.Calendar;
using Xunit;

namespace GalsaZa.Tests.Collab
{
    public class CalendarTests
    {
        /// <summary>
        /// One VTIMEZONE with a single STANDARD and a single DAYLIGHT block; one VEVENT with an
        /// escaped comma in SUMMARY, a weekly RRULE and a nested VALARM.
        /// </summary>
        private const string ICal =
            "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//GalsaZa//Tests//EN\r\n" +
            "BEGIN:VTIMEZONE\r\nTZID:Europe/Berlin\r\n" +
            "BEGIN:STANDARD\r\nDTSTART:19701025T030000\r\nTZOFFSETFROM:+0200\r\nTZOFFSETTO:+0100\r\nRRULE:FREQ=YEARLY;BYMONTH=10;BYDAY=-1SU\r\nEND:STANDARD\r\n" +
            "BEGIN:DAYLIGHT\r\nDTSTART:19700329T020000\r\nTZOFFSETFROM:+0100\r\nTZOFFSETTO:+0200\r\nRRULE:FREQ=YEARLY;BYMONTH=3;BYDAY=-1SU\r\nEND:DAYLIGHT\r\n" +
            "END:VTIMEZONE\r\n" +
            "BEGIN:VEVENT\r\nUID:1@example.com\r\nDTSTAMP:20240101T120000Z\r\nDTSTART;TZID=Europe/Berlin:20240105T090000\r\n" +
            "DTEND;TZID=Europe/Berlin:20240105T100000\r\nSUMMARY:Stand-up\\, daily\r\nRRULE:FREQ=WEEKLY;COUNT=10;BYDAY=MO,WE,FR\r\n" +
            "BEGIN:VALARM\r\nACTION:DISPLAY\r\nDESCRIPTION:Reminder\r\nTRIGGER:-PT15M\r\nEND:VALARM\r\n" +
            "END:VEVENT\r\nEND:VCALENDAR\r\n";

        [Fact]
        public void ICalendarEventReadsAndWritesBack()
        {
            vFormatter formatter = Formatters.Create<vFormatter>();
            // Single asserts that the text holds exactly one top-level component, the calendar.
            IComponent calendar = formatter.Deserialize(ICal).Single();

            Assert.IsAssignableFrom<ICalendar2>(calendar);
            IEvent evt = Assert.IsAssignableFrom<IEvent>(calendar.Components["VEVENT"].Single());
            // The "\," in the source text comes back in TextValue as a plain comma.
            Assert.Equal("Stand-up, daily", evt.Properties["SUMMARY"][0].TextValue);
            Assert.Equal("Europe/Berlin", evt.Properties["DTSTART"][0].Parameters["TZID"].Single());
            IComponent alarm = evt.Components["VALARM"].Single();
            // RawValue keeps the duration text exactly as it was written.
            Assert.Equal("-PT15M", alarm.Properties["TRIGGER"][0].RawValue);
            ITimeZone zone = Assert.IsAssignableFrom<ITimeZone>(calendar.Components["VTIMEZONE"].Single());
            Assert.Equal("Europe/Berlin", zone.TimeZoneId.Text);
            // Exactly one daylight rule, matching the single DAYLIGHT block.
            Assert.Single(zone.DaylightRules);

            string text = formatter.Serialize(calendar);
            Assert.StartsWith("BEGIN:VCALENDAR\r\nVERSION:2.0\r\n", text);
            // The time zone must be written before the event whose DTSTART refers to it.
            Assert.True(text.IndexOf("BEGIN:VTIMEZONE") < text.IndexOf("BEGIN:VEVENT"));
            Assert.Contains("RRULE:FREQ=WEEKLY;COUNT=10;BYDAY=MO,WE,FR\r\n", text);
            // On output the comma is escaped again, as in the source.
            Assert.Contains("SUMMARY:Stand-up\\, daily\r\n", text);
            Assert.Contains("BEGIN:VALARM\r\nACTION:DISPLAY\r\nDESCRIPTION:Reminder\r\nTRIGGER:-PT15M\r\nEND:VALARM\r\n", text);
            // The output ends with END:VCALENDAR and no closing CRLF, unlike the input.
            Assert.EndsWith("END:VCALENDAR", text);
        }

        private const string VCal =
            "BEGIN:VCALENDAR\r\nVERSION:1.0\r\nPRODID:-//GalsaZa//Tests//EN\r\n" +
            "BEGIN:VEVENT\r\nDTSTART:20240105T090000Z\r\nDTEND:20240105T100000Z\r\nSUMMARY:Review\r\n" +
            "DESCRIPTION;ENCODING=QUOTED-PRINTABLE:Agenda=0D=0Aitems\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n";

        [Fact]
        public void VCalendarEventReadsAndWritesBack()
        {
            vFormatter formatter = Formatters.Create<vFormatter>();
            IComponent calendar = formatter.Deserialize(VCal).Single();

            // A VERSION:1.0 calendar is checked only as ICalendar, not as the ICalendar2 of the
            // 2.0 test.
            Assert.IsAssignableFrom<ICalendar>(calendar);
            IComponent evt = calendar.Components["VEVENT"].Single();
            Assert.Equal("Review", evt.Properties["SUMMARY"][0].TextValue);
            // Quoted-printable is decoded in RawValue: "=0D=0A" becomes CRLF.
            Assert.Equal("Agenda\r\nitems", evt.Properties["DESCRIPTION"][0].RawValue);

            string text = formatter.Serialize(calendar);
            Assert.StartsWith("BEGIN:VCALENDAR\r\nVERSION:1.0\r\n", text);
            Assert.Contains("DTSTART:20240105T090000Z\r\n", text);
            Assert.Contains("SUMMARY:Review\r\n", text);
            Assert.Contains("END:VEVENT\r\n", text);
        }

        private static IComponent Single(string component, string lines)
        {
            string text = "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//GalsaZa//Tests//EN\r\nBEGIN:" + component + "\r\nUID:2@example.com\r\n" +
                lines + "END:" + component + "\r\nEND:VCALENDAR\r\n";
            return Formatters.Create<vFormatter>().Deserialize(text).Single().Components[component].Single();
        }

        /// <summary>
        /// GetProperty returns null for an unknown name, so a wrong name fails here with
        /// NullReferenceException.
        /// </summary>
        private static T Typed<T>(IComponent component, string name) =>
            (T)component.GetType().GetProperty(name).GetValue(component);

        [Fact]
        public void NegativeDurationOfWeeksAndHoursKeepsItsHours()
        {
            IComponent evt = Single("VEVENT", "DTSTART:20240105T090000Z\r\nDURATION:PT1H\r\n");
            IDuration duration = Typed<IDuration>(evt, "Duration");

            // Seven days plus two hours, negated; the expected text keeps both the day part and
            // the hour part behind one leading minus.
            duration.Value = -(System.TimeSpan.FromDays(7) + System.TimeSpan.FromHours(2));

            Assert.Equal("-P7DT2H", evt.Properties["DURATION"][0].RawValue);
        }

        [Fact]
        public void DateTimeReplacesADateOnlyDue()
        {
            IComponent todo = Single("VTODO", "DUE;VALUE=DATE:20240105\r\n");
            Date.TryParseDate("20240106T170000Z", out Date dateTime);

            Typed<ICalDate>(todo, "Due").Value = dateTime;

            // After a date-time is assigned, the DUE value is DateAndTime and no longer date-only.
            Assert.Equal(DateComponents.DateAndTime, Typed<ICalDate>(todo, "Due").Value.Components);
        }

        [Fact]
        public void FreeBusyPeriodsWithAnEmptyEntryAreSaved()
        {
            IComponent report = Single("VFREEBUSY", "FREEBUSY:20240105T090000Z/PT1H\r\n");
            IProperty busy = Typed<System.Collections.Generic.IEnumerable<IFreeBusyTime>>(report, "FreeBusyTimes").Single();

            // The first period is null, and the expected raw value holds only the second period,
            // so the null entry leaves nothing in the written text.
            busy.GetType().GetProperty("Periods").SetValue(busy, new[] { null, TimePeriod.Parse("20240106T090000Z/PT2H") }.ToList());

            Assert.Equal("20240106T090000Z/PT2H", report.Properties["FREEBUSY"][0].RawValue);
        }

        [Fact]
        public void PeriodWithADurationInDaysIsRead()
        {
            // A day-based duration in a period: P1D reads as exactly one day.
            Assert.Equal(System.TimeSpan.FromDays(1), TimePeriod.Parse("19970101T180000Z/P1D").Duration);
        }
    }
}
