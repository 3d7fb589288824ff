/*
 * xUnit tests for DeltaV versioning, driven through Dav.Send against VerFile items. They cover the
 * explicit VERSION-CONTROL, CHECKOUT, CHECKIN, UNCHECKOUT and UPDATE cycle with a version-tree
 * report. They also cover auto-versioning on PUT along with the DeltaV properties PROPFIND
 * reports, and the supported-live-property-set of a home folder. History versions are named by
 * their position, so paths such as /v.txt.history/2 are predictable.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.Tests.Engine;
using GalsaZa.WebDAV.Server;
using Xunit;

namespace GalsaZa.Tests.EngineExtensions
{
    public class DeltaVTests
    {
        [Fact]
        public async Task VersionControl_Checkout_Checkin_Uncheckout_Update_AndVersionTree()
        {
            var file = new VerFile("v.txt", "one");
            var root = new MemFolder("", file);

            // VERSION-CONTROL runs PutUnderVersionControlAsync, which creates the sibling history
            // folder and records the current text as version 1.
            Assert.Equal(200, (await Dav.Send(root, "VERSION-CONTROL", "/v.txt")).Response.StatusCode);
            Assert.Single(file.History.Children);

            Assert.Equal(200, (await Dav.Send(root, "CHECKOUT", "/v.txt")).Response.StatusCode);
            Assert.True(file.IsCheckedOut);
            await Dav.Send(root, "PUT", "/v.txt", "two");
            // CHECKIN appends the written text as version 2, and the path CheckInAsync returns
            // becomes the Location header.
            var checkin = await Dav.Send(root, "CHECKIN", "/v.txt");
            Assert.Equal(201, checkin.Response.StatusCode);
            Assert.Equal("/v.txt.history/2", checkin.Response.HeaderMap["Location"]);
            Assert.False(file.IsCheckedOut);

            // A CHECKIN without a prior CHECKOUT must be refused with 409; VerFile.CheckInAsync
            // itself does not check IsCheckedOut.
            Assert.Equal(409, (await Dav.Send(root, "CHECKIN", "/v.txt")).Response.StatusCode); // not checked out

            await Dav.Send(root, "CHECKOUT", "/v.txt");
            await Dav.Send(root, "PUT", "/v.txt", "three");
            // UNCHECKOUT discards the uncommitted text by restoring the last history version,
            // which holds "two".
            Assert.Equal(200, (await Dav.Send(root, "UNCHECKOUT", "/v.txt")).Response.StatusCode);
            Assert.Equal("two", file.Text);

            // UPDATE targets version 1 by href and copies its content into the file without adding
            // a version.
            var update = await Dav.Send(root, "UPDATE", "/v.txt", "<d:update xmlns:d='DAV:'><d:version><d:href>/v.txt.history/1</d:href></d:version></d:update>");
            Assert.Equal(207, update.Response.StatusCode);
            Assert.Equal("one", file.Text);

            var tree = await Dav.Send(root, "REPORT", "/v.txt", "<d:version-tree xmlns:d='DAV:'><d:prop><d:version-name/><d:comment/></d:prop></d:version-tree>");
            Assert.Equal(207, tree.Response.StatusCode);
            // Only two versions exist, because neither UNCHECKOUT nor UPDATE adds one.
            Assert.Equal(new[] { "V1", "V2" }, tree.Response.Xml.Descendants(XName.Get("version-name", Dav.Ns)).Select(e => e.Value));
            // Version comments come from VerVersion.GetCommentAsync, which derives them from the
            // version name.
            Assert.Equal("version 2", tree.Response.Xml.Response("/v.txt.history/2").Prop("comment"));
        }

        [Fact]
        public async Task Put_AutoPutUnderVersionControl_ChecksOutWritesAndChecksIn_AndPropfindShowsDeltaVProperties()
        {
            var file = new VerFile("w.txt", "old");
            var root = new MemFolder("", file);
            // With AutoPutUnderVersionControl, a PUT to an unversioned file first puts it under
            // version control, capturing the old text as version 1. It then checks out, writes and
            // checks in, making version 2.
            var engine = new DavEngineAsync { AutoPutUnderVersionControl = true };

            Assert.Equal(200, (await Dav.Send(engine, root, "PUT", "/w.txt", "new")).Response.StatusCode);
            Assert.Equal(new[] { "old", "new" }, file.History.Children.Select(v => ((MemFile)v).Text));
            Assert.False(file.IsCheckedOut);

            // Depth infinity lists the history folder and both versions next to the file, so their
            // properties can all be checked from one response.
            var ctx = await Dav.Send(root, "PROPFIND", "/", "<d:propfind xmlns:d='DAV:'><d:prop><d:checked-in/><d:checked-out/><d:version-history/><d:auto-version/>" +
                "<d:version-name/><d:predecessor-set/><d:successor-set/><d:root-version/><d:supported-method-set/><d:supported-report-set/></d:prop></d:propfind>", "Depth", "infinity");
            var doc = ctx.Response.Xml;
            var w = doc.Response("/w.txt");
            Assert.EndsWith("/w.txt.history/2", w.Prop("checked-in"));
            Assert.Contains("404", w.StatusOf("checked-out"));
            Assert.EndsWith("/w.txt.history/", w.Prop("version-history"));
            // checkout-checkin is the default value of VerFile.Auto.
            Assert.NotNull(w.Descendants(XName.Get("checkout-checkin", Dav.Ns)).SingleOrDefault());
            Assert.Contains(w.Descendants(XName.Get("supported-method", Dav.Ns)), m => (string)m.Attribute("name") == "CHECKOUT");
            Assert.NotEmpty(w.Descendants(XName.Get("version-tree", Dav.Ns)));
            var v2 = doc.Response("/w.txt.history/2");
            Assert.Equal("V2", v2.Prop("version-name"));
            // Predecessor and successor come from VerVersion's neighbour lookup by index within
            // the history.
            Assert.EndsWith("/w.txt.history/1", v2.Prop("predecessor-set"));
            Assert.EndsWith("/w.txt.history/2", doc.Response("/w.txt.history/1").Prop("successor-set"));
            Assert.EndsWith("/w.txt.history/1", doc.Response("/w.txt.history/").Prop("root-version"));
        }

        [Fact]
        public async Task Propfind_SupportedLivePropertySet_NamesEachPropertyInItsOwnNamespace()
        {
            var root = new MemFolder("", new HomeFolder("home"));

            var ctx = await Dav.Send(root, "PROPFIND", "/home/", "<d:propfind xmlns:d='DAV:'><d:prop><d:supported-live-property-set/></d:prop></d:propfind>", "Depth", "0");

            // Each supported-live-property wraps one prop element holding one property; Single
            // throws if a wrapper holds none or several.
            var names = ctx.Response.Xml.Descendants(XName.Get("supported-live-property", Dav.Ns)).Select(p => p.Element(XName.Get("prop", Dav.Ns)).Elements().Single().Name).ToList();
            Assert.Contains(XName.Get("calendar-home-set", "urn:ietf:params:xml:ns:caldav"), names);
            Assert.Contains(XName.Get("addressbook-home-set", "urn:ietf:params:xml:ns:carddav"), names);
            Assert.Contains(XName.Get("resourcetype", Dav.Ns), names);
        }
    }
}
