/*
 * Converts text to and from quoted-printable form for vCard property values. Encode turns the text
 * into bytes with the chosen character set and copies printable ASCII, spaces and tabs as they
 * are. It writes every other byte as an equals sign and two hex digits, and VerifyLength inserts
 * soft line breaks to keep each line within 75 characters. Decode reverses this: it drops soft
 * breaks, turns each hex escape back into a byte, then decodes the bytes with the character set.
 * QuotedPrintablePresent tells callers whether a property's parameters mark it as
 * quoted-printable.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using CalendarValues;

namespace GalsaZa.Collab
{
    /// <summary> Class that provides quoted-printable encoding and decoding. </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class QuotedPrintable
    {
        /// <summary>
        /// Check whether property contains quoted-printable property
        /// <param name="property">Property to check.</param>
        /// </summary>
        /// <returns>True when Encoding parameter is set to "QUOTED-PRINTABLE", otherwise false.</returns>
        public static bool QuotedPrintablePresent(IRawProperty property)
        {
            // True when the value list of the ENCODING parameter, or of the parameter stored under
            // an empty name, contains QUOTED-PRINTABLE; each list is cast to List<string>, and a
            // list with no values counts as not present.
            return (((List<string>)property.Parameters["ENCODING"]).Count != 0 &&
            ((List<string>)property.Parameters["ENCODING"])
            .Contains("QUOTED-PRINTABLE")) ||
            (((List<string>)property.Parameters[string.Empty]).Count != 0 &&
                ((List<string>)property.Parameters[string.Empty]).Contains("QUOTED-PRINTABLE"));
        }

        /// <summary>
        /// Encode string to quoted printable
        /// <param name="inputText">Text that needs to be encoded.</param>
        /// <param name="existingLineLength">Number of characters at the current line.</param>
        /// <param name="charSet">Character set used in encoding.</param>
        /// </summary>
        /// <returns>Quoted printable encoded string.</returns>
        public static string Encode(string inputText, int existingLineLength = 0, string charSet = "us-ascii")
        {
            if (string.IsNullOrEmpty(charSet))
                charSet = "us-ascii";

            var output = new StringBuilder();
            ValidateNonSpecialCharacters(inputText, charSet);
            // Columns already used on the current line, wrapped into a 75-character line; an
            // existing length of 80, for example, starts the count at 5.
            int lineLength = existingLineLength % 75;


            if (string.IsNullOrEmpty(inputText))
                return string.Empty;

            Encoding encoding = Encoding.GetEncoding(charSet);

            output.Length = 0;
            byte[] toProcess = encoding.GetBytes(inputText.ToCharArray());

            for (int i = 0; i < toProcess.Length; i++)
            {
                if (toProcess[i] == SpecialChars.LineFeed || toProcess[i] == SpecialChars.CarriageReturn)
                {
                    // A CR followed by LF is written as =0D=0A plus a soft break, so the encoded
                    // line ends where the text's own line ended; the count restarts at 0 and the
                    // extra increment skips the LF.
                    if (toProcess[i] == SpecialChars.CarriageReturn && GetSymbol(i, toProcess) == SpecialChars.LineFeed)
                    {
                        VerifyLength(0, output, ref lineLength);
                        output.Append(ToHexChr(toProcess[i]) + ToHexChr(toProcess[i + 1]) + string.Format("={0}", SpecialChars.LineEnding));
                        lineLength = 0;
                        i = i + 1;
                    }
                    else
                    {
                        // A lone LF becomes =0A followed by a soft break, while a lone CR becomes
                        // =0D and the line goes on.
                        if (toProcess[i] == SpecialChars.LineFeed)
                        {
                            VerifyLength(0, output, ref lineLength);
                            output.AppendFormat("{0}{1}{2}", ToHexChr(toProcess[i]), "=", SpecialChars.LineEnding);
                        }
                        if (toProcess[i] == SpecialChars.CarriageReturn)
                        {
                            VerifyLength(3, output, ref lineLength);
                            output.Append(ToHexChr(toProcess[i]));
                        }
                    }
                }
                else if ((toProcess[i] >= (int)'!' && toProcess[i] <= (int)'<') ||
                            (toProcess[i] >= (int)'>' && toProcess[i] <= 126))
                {
                    // Printable ASCII from '!' to '~' is copied as one character, except '=' (61),
                    // which falls to the hex branch and becomes =3D so it cannot be read as an
                    // escape.
                    VerifyLength(1, output, ref lineLength);
                    output.Append(Convert.ToChar(toProcess[i]));
                }
                else
                {
                    if(toProcess[i] == SpecialChars.Tab)
                    {
                        VerifyLength(1, output, ref lineLength);
                        output.Append(Convert.ToChar(toProcess[i]));
                    }
                    else if(toProcess[i] == SpecialChars.Space)
                    {
                        VerifyLength(1, output, ref lineLength);
                        output.Append(Convert.ToChar(toProcess[i]));
                    }
                    else
                    {
                        // Any other byte, such as part of a multi-byte UTF-8 sequence, takes three
                        // columns as =XX.
                        VerifyLength(3, output, ref lineLength);
                        output.Append(ToHexChr(toProcess[i]));
                    }
                }
            }

            return output.ToString();
        }

        private static void ValidateNonSpecialCharacters(string input, string charSet)
        {
            // Only us-ascii input is checked: a char above 127 or equal to 0 throws
            // OverflowException, and other character sets are not checked at all.
            if (charSet != "us-ascii") return;

            foreach (char c in input)
            {
                if(c > 127 || c < 1)
                    throw new OverflowException(String.Format("Character is above  max ASCII value, character = {0}", (int)c));
            }
        }

        /// <summary>
        /// Decode quoted printable encoded string
        /// <param name="inputText">Quoted printable encoded string.</param>
        /// <param name="charSet">Character set used in decoding.</param>
        /// </summary>
        /// <returns>Decoded string.</returns>
        public static string Decode(string inputText, string charSet = "us-ascii")
        {
            if (string.IsNullOrEmpty(inputText))
                return string.Empty;

            if (string.IsNullOrEmpty(charSet))
                charSet = "us-ascii";

            ValidateNonSpecialCharacters(inputText, charSet);

            var count = 0;
            List<byte> byteList = new List<byte>();

            while (count < inputText.Length)
            {
                // A soft line break, '=' followed by CR LF, carries no data and is skipped whole.
                if ((count + 2 < inputText.Length) &&
                    inputText[count] == '=' && inputText[count + 1] == SpecialChars.CarriageReturn && inputText[count + 2] == SpecialChars.LineFeed)
                {
                    count += 3;
                }
                else if (inputText[count] == '=')
                {
                    // An escape is '=' plus two hex digits, so '=3D' yields byte 61 and the index
                    // moves past all three characters.
                    var hexaValue = inputText.Substring(count + 1, 2);
                    byteList.Add(Convert.ToByte(Convert.ToInt32(hexaValue, 16)));
                    count += 3;
                }
                else
                {
                    byteList.Add((byte)inputText[count++]);
                }
            }

            // The bytes are decoded as one run, so a multi-byte sequence spread over several
            // escapes, like =C3=A9 in utf-8, comes back as one character.
            return System.Text.Encoding.GetEncoding(charSet).GetString(byteList.ToArray());
        }

        private static void VerifyLength(int lenghtToAdd, StringBuilder builderText, ref int lenghtOfLine)
        {
            // One column is kept free for the '=' of a soft break. With 73 columns used, adding 3
            // gives 77 > 75, so '=' and a line ending are written first and the new line starts at
            // 3.
            if (lenghtOfLine == 76 || (lenghtOfLine + lenghtToAdd + 1) > 75)
            {
                builderText.AppendFormat("={0}", SpecialChars.LineEnding);
                lenghtOfLine = lenghtToAdd;
            }
            else
                lenghtOfLine = lenghtOfLine + lenghtToAdd;
        }

        /// <summary>
        /// Returns the byte after offset, or -1 past the end; the short return type keeps -1 apart
        /// from every byte value 0 to 255.
        /// </summary>
        private static short GetSymbol(int offset, byte[] bytes)
        {
            int index = offset + 1;

            if (index < 0 || index > (bytes.Length - 1) || bytes.Length == 0)
                return -1;
            else
                return bytes[index];
        }

        /// <summary>
        /// Formats a byte as '=' and two uppercase hex digits, for example 13 gives =0D.
        /// </summary>
        private static string ToHexChr(byte code)
        {
            return String.Format("={0:X2}", code);
        }
    }
}
