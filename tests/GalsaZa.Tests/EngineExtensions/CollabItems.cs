/*
 * In-memory CalDAV and CardDAV items for the engine tests. A home folder points discovery at its
 * calendar and address-book children. Calendar and address-book folders answer multiget and query
 * reports from their own children, and the event and card files build their text from a single
 * field. Queries parse the raw report XML directly and filter children in memory. Sharing requests
 * sent to a calendar accumulate in its Shares list, and the shared-by and invite getters read that
 * list back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Tests.Engine;
using GalsaZa.WebDAV.Server;
using GalsaZa.WebDAV.Server.CalDav;
using GalsaZa.WebDAV.Server.CardDav;

namespace GalsaZa.Tests.EngineExtensions
{
    // A user's home folder holding calendars and address books, calendar events and vCards.

    internal class HomeFolder : MemFolder, ICalendarDiscovery, IAddressbookDiscovery, ISchedulingPrincipal
    {
        public HomeFolder(string name, params MemItem[] children) : base(name, children) { }
        public bool CalendarHomeSetEnabled => true;
        public bool AddressbookHomeSetEnabled => true;
        /// <summary>
        /// Only direct children of type CalendarFolder count as calendar homes; nested folders are
        /// not searched.
        /// </summary>
        public Task<IEnumerable<IItemCollection>> GetCalendarHomeSetAsync() => Task.FromResult<IEnumerable<IItemCollection>>(Children.OfType<CalendarFolder>().ToList());
        public Task<IEnumerable<IItemCollection>> GetAddressbookHomeSetAsync() => Task.FromResult<IEnumerable<IItemCollection>>(Children.OfType<AddressbookFolder>().ToList());
        public Task<IEnumerable<string>> GetCalendarUserAddressSetAsync() => Task.FromResult<IEnumerable<string>>(new[] { "mailto:alice@example.com" });
        /// <summary>
        /// Schedule URLs are the folder's Path plus a fixed segment; for the root home that yields
        /// "/inbox/", which the discovery test expects.
        /// </summary>
        public Task<string> GetScheduleOutboxUrlAsync() => Task.FromResult(Path + "outbox/");
        public Task<string> GetScheduleInboxUrlAsync() => Task.FromResult(Path + "inbox/");
    }

    internal class CalFile : MemFile, ICalendarFile
    {
        public CalFile(string name, string start) : base(name, "BEGIN:VCALENDAR\r\nBEGIN:VEVENT\r\nDTSTART:" + start + "\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n") { }
        /// <summary>
        /// Start is re-read from Text on every access, so it follows rewritten content; if no
        /// DTSTART line matches, the captured group is empty and Parse throws.
        /// </summary>
        public DateTime Start => Parse(Regex.Match(Text, "DTSTART:(\\S+)").Groups[1].Value);
        /// <summary>
        /// Accepts only the basic UTC form yyyyMMddTHHmmssZ; ParseExact throws FormatException for
        /// any other shape, and the result has DateTimeKind.Utc.
        /// </summary>
        public static DateTime Parse(string s) => DateTime.ParseExact(s, "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
    }

    internal class CardFile : MemFile, ICardFile
    {
        public CardFile(string name, string fn) : base(name, "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:" + fn + "\r\nEND:VCARD\r\n") { }
    }

    internal class CalendarFolder : MemFolder, IAppleCalendar
    {
        public List<AppleShare> Shares = new List<AppleShare>();
        public CalendarFolder(string name, params MemItem[] children) : base(name, children) { }

        public IEnumerable<CalendarComponentType> SupportedComponentTypes => new[] { CalendarComponentType.VEVENT, CalendarComponentType.VTODO };
        public string CalendarDescription => "Work";
        public ulong MaxResourceSize => 1024;
        public ulong MaxInstances => 10;
        public ulong MaxAttendeesPerInstance => 5;
        public DateTime UtcMinDateTime => new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public DateTime UtcMaxDateTime => new DateTime(2100, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public IEnumerable<AppleAllowedSharingMode> AllowedSharingModes => new[] { AppleAllowedSharingMode.CanBeShared };

        /// <summary>
        /// Returns one entry per requested path, in request order, with null where no event has
        /// that path; the multiget test expects such a path to come back as 404.
        /// </summary>
        public Task<IEnumerable<ICalendarFile>> MultiGetAsync(IEnumerable<string> pathList, IEnumerable<PropertyName> propNames) =>
            Task.FromResult<IEnumerable<ICalendarFile>>(pathList.Select(p => Children.OfType<CalFile>().FirstOrDefault(c => c.Path == p)).ToList());

        // Evaluates the time-range of the query's filter against each event's start.
        public Task<IEnumerable<ICalendarFile>> QueryAsync(string rawQuery, IEnumerable<PropertyName> propNames)
        {
            // Single throws unless the query holds exactly one CalDAV time-range element, so a
            // query without one fails rather than returning every event.
            var range = XElement.Parse(rawQuery).Descendants(XName.Get("time-range", "urn:ietf:params:xml:ns:caldav")).Single();
            DateTime start = CalFile.Parse((string)range.Attribute("start")), end = CalFile.Parse((string)range.Attribute("end"));
            // The range is half-open: an event starting exactly at start is included, and one
            // starting exactly at end is not.
            return Task.FromResult<IEnumerable<ICalendarFile>>(Children.OfType<CalFile>().Where(e => e.Start >= start && e.Start < end).ToList());
        }

        /// <summary>
        /// Every entry is appended, removals included, so Shares is a running log of share
        /// operations rather than a current member set.
        /// </summary>
        public Task UpdateSharingAsync(IList<AppleShare> sharesToAddAndRemove) { Shares.AddRange(sharesToAddAndRemove); return Task.CompletedTask; }
        public Task<CalendarSharedBy> GetSharedByAsync() => Task.FromResult(Shares.Count > 0 ? CalendarSharedBy.SharedByOwner : CalendarSharedBy.NotShared);
        /// <summary>
        /// ReadWrite entries map to read-write access, and every other operation, Withdraw
        /// included, maps to read.
        /// </summary>
        public Task<IEnumerable<SharingInvite>> GetInviteAsync() => Task.FromResult<IEnumerable<SharingInvite>>(Shares.Select(s =>
            new SharingInvite { Address = s.Address, CommonName = s.CommonName, Access = s.Operation == AppleSharingOperation.ReadWrite ? SharingInviteAccess.ReadWrite : SharingInviteAccess.Read }).ToList());
    }

    internal class AddressbookFolder : MemFolder, IAddressbookFolder
    {
        public AddressbookFolder(string name, params MemItem[] children) : base(name, children) { }
        public string AddressbookDescription => "Contacts";

        public Task<IEnumerable<ICardFile>> MultiGetAsync(IEnumerable<string> pathList, IEnumerable<PropertyName> propNames) =>
            Task.FromResult<IEnumerable<ICardFile>>(pathList.Select(p => Children.OfType<CardFile>().FirstOrDefault(c => c.Path == p)).ToList());

        // Evaluates the query's text-match against each card's text.
        public Task<IEnumerable<ICardFile>> QueryAsync(string rawQuery, IEnumerable<PropertyName> propNames)
        {
            // Only the text-match value is used; the prop-filter name, collation and match-type
            // attributes are not read, and Single throws unless exactly one text-match element
            // exists.
            string match = XElement.Parse(rawQuery).Descendants(XName.Get("text-match", "urn:ietf:params:xml:ns:carddav")).Single().Value;
            // The match is an ordinal, case-sensitive substring test over the whole vCard text, so
            // a name finds its card through the FN line.
            return Task.FromResult<IEnumerable<ICardFile>>(Children.OfType<CardFile>().Where(c => c.Text.Contains(match)).ToList());
        }
    }
}
