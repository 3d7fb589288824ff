/*
 * Tests that a vCard parsed by vFormatter comes back unchanged after a trip out and back in
 * through xFormatter, jFormatter and hFormatter. It also tests conversions between formats: a 3.0
 * GEO through hCard, and an xCard written as vCard text. Each theory case builds its formatter
 * from a Type with Formatters.Create.
 */
using System.Linq;
using GalsaZa.Collab;
using Xunit;

namespace GalsaZa.Tests.Collab
{
    public class CardFormatsTests
    {
        /// <summary>
        /// TITLE holds "&amp;" and markup, so XML and HTML output must escape them and read them
        /// back intact.
        /// </summary>
        private const string Card =
            "BEGIN:VCARD\r\nVERSION:4.0\r\nFN:Ann Lee\r\nN:Lee;Ann;;;\r\n" +
            "TEL;TYPE=work:+1-555-0300\r\nEMAIL:ann@example.com\r\nTITLE:R&D <b>lead</b>\r\nEND:VCARD\r\n";

        [Theory]
        [InlineData(typeof(xFormatter))]
        [InlineData(typeof(jFormatter))]
        [InlineData(typeof(hFormatter))]
        public void CardGoesOutAndBackIn(System.Type formatterType)
        {
            IComponent card = Formatters.Create<vFormatter>().Deserialize(Card).Single();
            Formatter formatter = Formatters.Create(formatterType);

            string text = formatter.Serialize(card);
            IComponent back = formatter.Deserialize(text).Single();

            Assert.Equal("Ann Lee", back.Properties["FN"][0].TextValue);
            // Index 1 of N's structured value is the given name ("Lee;Ann;;;").
            Assert.Equal("Ann", back.Properties["N"][0].StructuredValue[1]);
            Assert.Equal("+1-555-0300", back.Properties["TEL"][0].TextValue);
            // The check ignores case, so a formatter may change the case of the TYPE value.
            Assert.Equal("work", back.Properties["TEL"][0].Parameters["TYPE"].Single(), ignoreCase: true);
            Assert.Equal("ann@example.com", back.Properties["EMAIL"][0].TextValue);
            Assert.Equal("R&D <b>lead</b>", back.Properties["TITLE"][0].TextValue);
        }

        [Theory]
        [InlineData(typeof(xFormatter))]
        [InlineData(typeof(jFormatter))]
        public void CardListGoesOutAndBackIn(System.Type formatterType)
        {
            // Two cards one after another read as two components; the second differs only in FN.
            IComponent[] cards = Formatters.Create<vFormatter>().Deserialize(Card + Card.Replace("Ann Lee", "Bo Yi")).ToArray();
            Formatter formatter = Formatters.Create(formatterType);

            // The cards come back in the order they were written.
            Assert.Equal(new[] { "Ann Lee", "Bo Yi" }, formatter.Deserialize(formatter.Serialize(cards)).Select(c => c.Properties["FN"][0].TextValue));
            // An empty list serializes and reads back as no components.
            Assert.Empty(formatter.Deserialize(formatter.Serialize(new IComponent[0])));
        }

        [Fact]
        public void Card30GeoIsWrittenAsHCard()
        {
            IComponent card = Formatters.Create<vFormatter>().Deserialize("BEGIN:VCARD\r\nVERSION:3.0\r\nFN:Ann Lee\r\nGEO:37.386013;-122.082932\r\nEND:VCARD\r\n").Single();
            hFormatter formatter = Formatters.Create<hFormatter>();

            IComponent back = formatter.Deserialize(formatter.Serialize(card)).Single();

            // The 3.0 GEO value "lat;long" comes back from hCard as "lat,long".
            Assert.Equal("37.386013,-122.082932", back.Properties["GEO"][0].RawValue);
        }

        [Fact]
        public void XCardIsWrittenAsVCard()
        {
            const string xCard = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><vcards xmlns=\"urn:ietf:params:xml:ns:vcard-4.0\">" +
                "<vcard><fn><text>Ann Lee</text></fn><email><text>ann@example.com</text></email></vcard></vcards>";
            IComponent card = Formatters.Create<xFormatter>().Deserialize(xCard).Single();

            string text = Formatters.Create<vFormatter>().Serialize(card);

            // The xCard has no version element, yet the vCard text starts with VERSION:4.0
            // followed by FN.
            Assert.StartsWith("BEGIN:VCARD\r\nVERSION:4.0\r\nFN:Ann Lee\r\n", text);
            Assert.Contains("EMAIL:ann@example.com\r\n", text);
        }
    }
}
