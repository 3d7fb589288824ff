using GalsaZa.Collab;
using GalsaZa.Collab.Card;
using Xunit;

namespace GalsaZa.Tests.Collab
{
    public class CardFactoryTests
    {
        [Fact]
        public void Card3IsCreatedAndWritten()
        {
            // The N line below holds family;given;additional;prefix;suffix, so the two empty
            // arguments become empty fields: "Doe;Jane;;Ms.;".
            ICard3 card = CardFactory.CreateCard3("Jane Doe", "Doe", "Jane", "", "Ms.", "");

            string text = Formatters.Create<vFormatter>().Serialize(card);

            Assert.StartsWith("BEGIN:VCARD\r\nVERSION:3.0\r\n", text);
            Assert.Contains("FN:Jane Doe\r\n", text);
            Assert.Contains("N:Doe;Jane;;Ms.;\r\n", text);
        }

        [Fact]
        public void Card4IsCreatedAndWritten()
        {
            ICard4 card = CardFactory.CreateCard4("Max Mustermann");

            string text = Formatters.Create<vFormatter>().Serialize(card);

            Assert.StartsWith("BEGIN:VCARD\r\nVERSION:4.0\r\n", text);
            Assert.Contains("FN:Max Mustermann\r\n", text);
            // Like the calendar writer, the card text ends without a trailing CRLF.
            Assert.EndsWith("END:VCARD", text);
        }
    }
}
