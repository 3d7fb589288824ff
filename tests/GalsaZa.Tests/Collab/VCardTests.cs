/*
 * Tests how vFormatter reads and writes vCard 2.1, 3.0 and 4.0, each with its own rules for
 * parameters, escapes and encodings. It also tests AGENT properties that hold whole embedded
 * cards. Each test parses a fixed card, checks parsed values, then serializes the card and looks
 * for fragments of the output.
 */
using System.Linq;
using GalsaZa.Collab;
using Xunit;

namespace GalsaZa.Tests.Collab
{
    public class VCardTests
    {
        /// <summary>
        /// 2.1 style: bare parameter names such as WORK;VOICE, a quoted-printable NOTE and a BASE64
        /// PHOTO.
        /// </summary>
        private const string Card21 =
            "BEGIN:VCARD\r\nVERSION:2.1\r\nN:Doe;John;;Mr.;\r\nFN:John Doe\r\n" +
            "TEL;WORK;VOICE:+1-555-0100\r\nTEL;HOME:+1-555-0101\r\nEMAIL;INTERNET:john@example.com\r\n" +
            "ADR;WORK:;;1 Main St;Springfield;IL;62701;USA\r\n" +
            "NOTE;ENCODING=QUOTED-PRINTABLE:Line one=0D=0ALine two\r\n" +
            "PHOTO;ENCODING=BASE64;TYPE=JPEG:/9j/4AAQSkZJRg==\r\nEND:VCARD\r\n";

        [Fact]
        public void Card21ReadsAndWritesBack()
        {
            vFormatter formatter = Formatters.Create<vFormatter>();
            IComponent card = formatter.Deserialize(Card21).Single();

            Assert.Equal("VCARD", card.Delimiter);
            // N keeps all five fields, with empty ones as "".
            Assert.Equal(new[] { "Doe", "John", "", "Mr.", "" }, card.Properties["N"][0].StructuredValue);
            // Bare 2.1 parameter names are read as values of TYPE.
            Assert.Equal(new[] { "WORK", "VOICE" }, card.Properties["TEL"][0].Parameters["TYPE"]);
            Assert.Equal("Line one\r\nLine two", card.Properties["NOTE"][0].RawValue);
            Assert.Equal("Springfield", card.Properties["ADR"][0].StructuredValue[3]);

            string text = formatter.Serialize(card);
            Assert.StartsWith("BEGIN:VCARD\r\nVERSION:2.1\r\n", text);
            // They are written back as one TYPE= parameter per value.
            Assert.Contains("TEL;TYPE=WORK;TYPE=VOICE:+1-555-0100\r\n", text);
            // The decoded CRLF is encoded again as "=0D=0A", followed by a soft line break
            // "=\r\n".
            Assert.Contains("NOTE;ENCODING=QUOTED-PRINTABLE:Line one=0D=0A=\r\nLine two\r\n", text);
            Assert.Contains("PHOTO;ENCODING=BASE64;TYPE=JPEG:/9j/4AAQSkZJRg==\r\n", text);
            Assert.EndsWith("END:VCARD", text);
        }

        /// <summary>
        /// 3.0 style: comma-separated TYPE lists and backslash escapes in values.
        /// </summary>
        private const string Card30 =
            "BEGIN:VCARD\r\nVERSION:3.0\r\nN:Doe;Jane;;;\r\nFN:Jane Doe\r\n" +
            "TEL;TYPE=work,voice:+1-555-0200\r\nEMAIL;TYPE=internet,pref:jane@example.com\r\n" +
            "ADR;TYPE=home:;;2 Elm St\\, Apt 4;Shelbyville;IL;62565;USA\r\n" +
            "NOTE:first\\nsecond\\; third\r\n" +
            "PHOTO;ENCODING=b;TYPE=JPEG:/9j/4AAQSkZJRg==\r\nEND:VCARD\r\n";

        [Fact]
        public void Card30ReadsAndWritesBack()
        {
            vFormatter formatter = Formatters.Create<vFormatter>();
            IComponent card = formatter.Deserialize(Card30).Single();

            Assert.Equal("Jane", card.Properties["N"][0].StructuredValue[1]);
            // "work,voice" is split into two TYPE values.
            Assert.Equal(new[] { "work", "voice" }, card.Properties["TEL"][0].Parameters["TYPE"]);
            // Index 2 is the street, with "\," decoded to a comma.
            Assert.Equal("2 Elm St, Apt 4", card.Properties["ADR"][0].StructuredValue[2]);
            // TextValue turns "\n" into a newline and "\;" into a semicolon.
            Assert.Equal("first\nsecond; third", card.Properties["NOTE"][0].TextValue);

            string text = formatter.Serialize(card);
            // The two TYPE values are joined with a comma again in one parameter.
            Assert.Contains("TEL;TYPE=work,voice:+1-555-0200\r\n", text);
            Assert.Contains("ADR;TYPE=home:;;2 Elm St\\, Apt 4;Shelbyville;IL;62565;USA\r\n", text);
            Assert.Contains("NOTE:first\\nsecond\\; third\r\n", text);
            Assert.Contains("PHOTO;ENCODING=b;TYPE=JPEG:/9j/4AAQSkZJRg==\r\n", text);
        }

        /// <summary>
        /// Format template: {0} is the embedded card's VERSION, {1} its FN.
        /// </summary>
        private const string Agent = "AGENT:\r\nBEGIN:VCARD\r\nVERSION:{0}\r\nFN:{1}\r\nEND:VCARD\r\n";

        [Fact]
        public void TwoEmbeddedAgentsAreBothRead()
        {
            // An outer card holding two agents, Bob and Cy, each a whole card.
            string text = "BEGIN:VCARD\r\nVERSION:2.1\r\nFN:Ann Boss\r\n" + string.Format(Agent, "2.1", "Bob") + string.Format(Agent, "2.1", "Cy") + "END:VCARD\r\n";

            IComponent card = Formatters.Create<vFormatter>().Deserialize(text).Single();

            // The agents' FN lines do not count as the outer card's FN.
            Assert.Equal(new[] { "Ann Boss" }, card.Properties["FN"].Select(p => p.TextValue));
            Assert.Equal(2, card.Properties["AGENT"].Count);
            // The second agent's RawValue holds its embedded card text.
            Assert.Contains("FN:Cy", card.Properties["AGENT"][1].RawValue);
        }

        /// <summary>
        /// 4.0 style: quoted parameter values, a "^n" caret escape in LABEL and a data URI
        /// containing ";" and ",".
        /// </summary>
        private const string Card40 =
            "BEGIN:VCARD\r\nVERSION:4.0\r\nFN:Max Mustermann\r\nN:Mustermann;Max;;Dr.;\r\n" +
            "TEL;VALUE=uri;TYPE=\"cell,voice\";PREF=1:tel:+49-170-000\r\nEMAIL;TYPE=work:max@example.org\r\n" +
            "ADR;TYPE=work;LABEL=\"Hauptstr. 1^nBerlin\":;;Hauptstr. 1;Berlin;;10115;Germany\r\n" +
            "PHOTO:data:image/png;base64,iVBORw0KGgo=\r\nEND:VCARD\r\n";

        [Fact]
        public void Card40ReadsAndWritesBack()
        {
            vFormatter formatter = Formatters.Create<vFormatter>();
            IComponent card = formatter.Deserialize(Card40).Single();

            Assert.Equal("Max Mustermann", card.Properties["FN"][0].TextValue);
            // A quoted "cell,voice" stays one value, unlike the 3.0 comma list.
            Assert.Equal(new[] { "cell,voice" }, card.Properties["TEL"][0].Parameters["TYPE"]);
            // "^n" in the parameter is decoded to a newline.
            Assert.Equal("Hauptstr. 1\nBerlin", card.Properties["ADR"][0].Parameters["LABEL"].Single());
            Assert.Equal("data:image/png;base64,iVBORw0KGgo=", card.Properties["PHOTO"][0].RawValue);

            string text = formatter.Serialize(card);
            Assert.Contains("TEL;VALUE=uri;TYPE=\"cell,voice\";PREF=1:tel:+49-170-000\r\n", text);
            // LABEL is written back with "^n" but without its quotes, while TYPE keeps its quotes.
            Assert.Contains("ADR;TYPE=work;LABEL=Hauptstr. 1^nBerlin:;;Hauptstr. 1;Berlin;;10115;Germany\r\n", text);
            Assert.Contains("PHOTO:data:image/png;base64,iVBORw0KGgo=\r\n", text);
        }
    }
}
