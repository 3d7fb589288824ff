/*
 * xUnit tests that drive the engine through Dav.Send against a fresh in-memory home tree and check
 * its CalDAV and CardDAV behaviour. They cover calendar-query and multiget reports, discovery
 * properties on PROPFIND, the Apple-style sharing POST with its invite property, and
 * addressbook-query and multiget. Each test builds its own tree with Tree(), so share records and
 * other state never carry over between tests.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Tests.Engine;
using GalsaZa.WebDAV.Server.CalDav;
using Xunit;

namespace GalsaZa.Tests.EngineExtensions
{
    public class CollabTests
    {
        /// <summary>
        /// Namespace URIs for CalDAV, CardDAV and the calendarserver extensions, spliced into
        /// request bodies and used to look up response elements.
        /// </summary>
        private const string C = "urn:ietf:params:xml:ns:caldav", A = "urn:ietf:params:xml:ns:carddav", CS = "http://calendarserver.org/ns/";

        /// <summary>
        /// The root home sits at path "/" and holds a calendar and an address book. The calendar
        /// has two events: the first falls inside the tested time range and the second after it.
        /// The address book has two cards.
        /// </summary>
        private static HomeFolder Tree() => new HomeFolder("",
            new CalendarFolder("cal", new CalFile("jan.ics", "20240110T100000Z"), new CalFile("mar.ics", "20240301T090000Z")),
            new AddressbookFolder("book", new CardFile("ann.vcf", "Ann Lee"), new CardFile("bob.vcf", "Bob Roe")));

        [Fact]
        public async Task CalendarQuery_TimeRange_AndMultiget_WriteCalendarData()
        {
            var root = Tree();
            // Depth 1 with a time-range filter; CalendarFolder.QueryAsync keeps events whose start
            // is at or after start and before end, so only jan.ics qualifies.
            var query = await Dav.Send(root, "REPORT", "/cal/", "<c:calendar-query xmlns:d='DAV:' xmlns:c='" + C + "'><d:prop><d:getetag/><c:calendar-data/></d:prop>" +
                "<c:filter><c:comp-filter name='VCALENDAR'><c:comp-filter name='VEVENT'><c:time-range start='20240101T000000Z' end='20240201T000000Z'/></c:comp-filter></c:comp-filter></c:filter></c:calendar-query>", "Depth", "1");
            Assert.Equal(207, query.Response.StatusCode);
            var jan = query.Response.Xml.Response("/cal/jan.ics");
            // Exactly one response element shows that the out-of-range event was filtered out and
            // the collection itself is not listed.
            Assert.Single(query.Response.Xml.Descendants(XName.Get("response", Dav.Ns)));
            Assert.Contains("DTSTART:20240110T100000Z", jan.Prop("calendar-data", C));
            Assert.Equal("\"jan.ics-1\"", jan.Prop("getetag"));

            // The second href names no child, so MultiGetAsync returns null for it, and the engine
            // must still emit a response for that path carrying a 404 status.
            var multiget = await Dav.Send(root, "REPORT", "/cal/", "<c:calendar-multiget xmlns:d='DAV:' xmlns:c='" + C + "'><d:prop><c:calendar-data/></d:prop>" +
                "<d:href>/cal/mar.ics</d:href><d:href>/cal/gone.ics</d:href></c:calendar-multiget>");
            Assert.Contains("DTSTART:20240301T090000Z", multiget.Response.Xml.Response("/cal/mar.ics").Prop("calendar-data", C));
            Assert.Contains("404", multiget.Response.Xml.Response("/cal/gone.ics").Element(XName.Get("status", Dav.Ns)).Value);
        }

        [Fact]
        public async Task Propfind_CalendarAndAddressbookDiscoveryProperties()
        {
            // Depth 1 on the root gives one response for the home's discovery properties and a
            // further response for each child folder's calendar and address-book properties.
            var ctx = await Dav.Send(Tree(), "PROPFIND", "/", "<d:propfind xmlns:d='DAV:' xmlns:c='" + C + "' xmlns:a='" + A + "' xmlns:cs='" + CS + "'><d:prop>" +
                "<c:calendar-home-set/><a:addressbook-home-set/><c:calendar-user-address-set/><c:schedule-inbox-URL/><c:calendar-description/><c:supported-calendar-component-set/>" +
                "<c:max-resource-size/><c:max-instances/><c:max-attendees-per-instance/><c:min-date-time/><c:max-date-time/><cs:allowed-sharing-modes/><d:resourcetype/></d:prop></d:propfind>", "Depth", "1");

            var doc = ctx.Response.Xml;
            var home = doc.Root.Elements().First(); // the requested folder comes first
            Assert.Equal("/cal/", home.Prop("calendar-home-set", C));
            Assert.Equal("/book/", home.Prop("addressbook-home-set", A));
            Assert.Equal("mailto:alice@example.com", home.Prop("calendar-user-address-set", C));
            Assert.Equal("/inbox/", home.Prop("schedule-inbox-URL", C));
            var cal = doc.Response("/cal/");
            Assert.Equal("Work", cal.Prop("calendar-description", C));
            // Component names must appear in the order SupportedComponentTypes yields them.
            Assert.Equal(new[] { "VEVENT", "VTODO" }, cal.Descendants(XName.Get("comp", C)).Select(c => (string)c.Attribute("name")));
            Assert.Equal(("1024", "10", "5"), (cal.Prop("max-resource-size", C), cal.Prop("max-instances", C), cal.Prop("max-attendees-per-instance", C)));
            // UTC min and max date-times are expected in the same basic form that CalFile.Parse
            // reads.
            Assert.Equal(("20000101T000000Z", "21000101T000000Z"), (cal.Prop("min-date-time", C), cal.Prop("max-date-time", C)));
            // CanBeShared in AllowedSharingModes is rendered as a can-be-shared element in the
            // calendarserver namespace.
            Assert.NotNull(cal.Descendants(XName.Get("can-be-shared", CS)).SingleOrDefault());
            // resourcetype must include the CalDAV calendar element for a calendar folder and the
            // CardDAV addressbook element for an address book.
            Assert.NotNull(cal.Descendants(XName.Get("calendar", C)).SingleOrDefault());
            Assert.NotNull(doc.Response("/book/").Descendants(XName.Get("addressbook", A)).SingleOrDefault());
        }

        [Fact]
        public async Task AppleSharingPost_UpdatesSharesAndInvite()
        {
            var root = Tree();
            var cal = (CalendarFolder)root.Children[0];
            // One set and one remove are sent in a single share body, and both must end up in the
            // calendar's Shares list.
            var post = await Dav.Send(root, "POST", "/cal/", "<cs:share xmlns:d='DAV:' xmlns:cs='" + CS + "'><cs:set><d:href>mailto:bob@example.com</d:href><cs:common-name>Bob</cs:common-name><cs:read-write/></cs:set>" +
                "<cs:remove><d:href>mailto:eve@example.com</d:href></cs:remove></cs:share>");

            Assert.Equal(200, post.Response.StatusCode);
            // Order matters: the set entry is recorded before the remove entry, and the remove
            // becomes a Withdraw operation.
            Assert.Equal(new[] { ("mailto:bob@example.com", AppleSharingOperation.ReadWrite), ("mailto:eve@example.com", AppleSharingOperation.Withdraw) }, cal.Shares.Select(s => (s.Address, s.Operation)));

            // A Depth 0 PROPFIND of invite reads back through GetInviteAsync, which maps the
            // ReadWrite share to read-write access.
            var invite = await Dav.Send(root, "PROPFIND", "/cal/", "<d:propfind xmlns:d='DAV:' xmlns:cs='" + CS + "'><d:prop><cs:invite/></d:prop></d:propfind>", "Depth", "0");
            var user = invite.Response.Xml.Descendants(XName.Get("user", CS)).First();
            Assert.Equal("Bob", user.Element(XName.Get("common-name", CS)).Value);
            Assert.NotNull(user.Descendants(XName.Get("read-write", CS)).SingleOrDefault());
        }

        [Fact]
        public async Task AddressbookQuery_AndMultiget_WriteAddressData()
        {
            var root = Tree();
            // The FN text-match is evaluated by AddressbookFolder.QueryAsync as a substring test
            // over the card text; the collation and match-type attributes are not consulted.
            var query = await Dav.Send(root, "REPORT", "/book/", "<a:addressbook-query xmlns:d='DAV:' xmlns:a='" + A + "'><d:prop><a:address-data/></d:prop>" +
                "<a:filter><a:prop-filter name='FN'><a:text-match collation='i;unicode-casemap' match-type='contains'>Bob</a:text-match></a:prop-filter></a:filter></a:addressbook-query>", "Depth", "1");
            Assert.Equal(207, query.Response.StatusCode);
            // One response: only bob.vcf contains the searched text, and the address book itself
            // is not listed.
            Assert.Single(query.Response.Xml.Descendants(XName.Get("response", Dav.Ns)));
            Assert.Contains("FN:Bob Roe", query.Response.Xml.Response("/book/bob.vcf").Prop("address-data", A));

            var multiget = await Dav.Send(root, "REPORT", "/book/", "<a:addressbook-multiget xmlns:d='DAV:' xmlns:a='" + A + "'><d:prop><a:address-data/></d:prop>" +
                "<d:href>/book/ann.vcf</d:href></a:addressbook-multiget>");
            Assert.Contains("FN:Ann Lee", multiget.Response.Xml.Response("/book/ann.vcf").Prop("address-data", A));
        }
    }
}
