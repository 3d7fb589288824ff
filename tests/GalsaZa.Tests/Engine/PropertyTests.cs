/*
 * Checks PROPFIND and PROPPATCH output against the Dav.Tree() fixture. Responses are read as 207
 * multistatus XML through helper extensions: Response(href) picks a response element, Prop reads a
 * property value, and StatusOf reads a property's propstat status. The tests cover allprop versus
 * named-property requests, Depth 0 versus Depth 1, result paging, and the all-or-nothing rule of
 * PROPPATCH. Dead properties are set and checked through the Props dictionary of MemFile, keyed by
 * PropertyName.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalsaZa.WebDAV.Server;
using Xunit;

namespace GalsaZa.Tests.Engine
{
    public class PropertyTests
    {
        [Fact]
        public async Task Propfind_Depth0_Allprop_WritesLiveAndDeadPropertiesOfTheItemOnly()
        {
            var root = Dav.Tree();
            var file = (MemFile)((MemFolder)root.Children[0]).Children[0];
            // A dead property in a custom namespace is added so that allprop has to return stored
            // properties as well as live ones.
            file.Props[new PropertyName("color", "urn:x")] = "red";

            // No request body is sent, which the engine treats as allprop.
            var ctx = await Dav.Send(root, "PROPFIND", "/docs/a.txt", null, "Depth", "0");

            Assert.Equal(207, ctx.Response.StatusCode);
            var r = ctx.Response.Xml.Response("/docs/a.txt");
            // Depth 0 must yield exactly one response element, for the file itself and for none of
            // its siblings.
            Assert.Single(ctx.Response.Xml.Descendants(XName.Get("response", Dav.Ns)));
            // "hello world" is 11 characters, so the live getcontentlength is 11.
            Assert.Equal("11", r.Prop("getcontentlength"));
            Assert.Equal("a.txt", r.Prop("displayname"));
            Assert.Equal("red", r.Prop("color", "urn:x"));
        }

        [Fact]
        public async Task Propfind_Depth1_NamedProperties_ListsChildrenAndReportsMissingAs404()
        {
            var ctx = await Dav.Send(Dav.Tree(), "PROPFIND", "/docs/",
                "<d:propfind xmlns:d='DAV:'><d:prop><d:resourcetype/><d:getcontentlength/><d:nosuch/></d:prop></d:propfind>", "Depth", "1");

            var doc = ctx.Response.Xml;
            // Depth 1 on /docs/ gives three responses: the folder plus its two files.
            Assert.Equal(3, doc.Descendants(XName.Get("response", Dav.Ns)).Count());
            Assert.NotNull(doc.Response("/docs/").Descendants(XName.Get("collection", Dav.Ns)).SingleOrDefault());
            Assert.Equal("3", doc.Response("/docs/b.txt").Prop("getcontentlength"));
            // An unknown property requested by name is reported in its own propstat with a 404
            // status rather than failing the whole response.
            Assert.Contains("404", doc.Response("/docs/b.txt").StatusOf("nosuch"));
            // displayname is not returned because the request named only specific properties.
            Assert.Null(doc.Response("/docs/b.txt").Prop("displayname"));
        }

        [Fact]
        public async Task Propfind_Paging_ReturnsTheRequestedPageAndTheTotal()
        {
            var ctx = await Dav.Send(Dav.Tree(), "PROPFIND", "/",
                "<d:propfind xmlns:d='DAV:'><d:prop><d:displayname/></d:prop><d:limit><d:offset>1</d:offset><d:nresults>1</d:nresults></d:limit></d:propfind>", "Depth", "1");

            var doc = ctx.Response.Xml;
            // The total counts the root's two children. The test expects it as a direct child of
            // the multistatus root, matched by local name only.
            Assert.Equal("2", doc.Root.Elements().First(e => e.Name.LocalName == "total").Value);
            // With offset 1 and nresults 1 the first child, docs, is skipped and only c.txt is
            // returned. The requested folder "/" still appears ahead of the page.
            Assert.Equal(new[] { "/", "/c.txt" }, doc.Descendants(XName.Get("href", Dav.Ns)).Select(h => h.Value));
        }

        [Fact]
        public async Task Proppatch_SetsAndRemovesDeadProperties()
        {
            var root = Dav.Tree();
            var file = (MemFile)root.Children[1];
            file.Props[new PropertyName("old", "urn:x")] = "1";

            var ctx = await Dav.Send(root, "PROPPATCH", "/c.txt",
                "<d:propertyupdate xmlns:d='DAV:' xmlns:x='urn:x'><d:set><d:prop><x:color>blue</x:color></d:prop></d:set><d:remove><d:prop><x:old/></d:prop></d:remove></d:propertyupdate>");

            // PROPPATCH answers with 207 multistatus, even when every change succeeds, and gives a
            // status for each property.
            Assert.Equal(207, ctx.Response.StatusCode);
            Assert.Contains("200", ctx.Response.Xml.Response("/c.txt").StatusOf("color", "urn:x"));
            Assert.Equal("blue", file.Props[new PropertyName("color", "urn:x")]);
            // The remove instruction deletes the existing "old" dead property from the dictionary
            // in the same request that adds "color".
            Assert.False(file.Props.ContainsKey(new PropertyName("old", "urn:x")));
        }

        [Fact]
        public async Task Proppatch_ReadOnlyProperty_Fails403AndTheOthers424WithNothingChanged()
        {
            var root = Dav.Tree();
            var file = (MemFile)root.Children[1];

            var ctx = await Dav.Send(root, "PROPPATCH", "/c.txt",
                "<d:propertyupdate xmlns:d='DAV:' xmlns:x='urn:x'><d:set><d:prop><d:getcontentlength>5</d:getcontentlength><x:color>blue</x:color></d:prop></d:set></d:propertyupdate>");

            var r = ctx.Response.Xml.Response("/c.txt");
            // getcontentlength is a live, read-only property, so setting it fails with 403.
            Assert.Contains("403", r.StatusOf("getcontentlength"));
            // The otherwise valid color change is not applied and is reported as 424 Failed
            // Dependency, because one failed instruction cancels the whole update.
            Assert.Contains("424", r.StatusOf("color", "urn:x"));
            // Props stays empty, which shows nothing was partly written before the failure.
            Assert.Empty(file.Props);
        }
    }
}
