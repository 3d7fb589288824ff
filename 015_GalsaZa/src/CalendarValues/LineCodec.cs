/*
 * Converts single vCard and iCalendar content lines to and from their parts. On the writing side,
 * WriteProperty builds NAME;PARAM=v1,v2:VALUE from a raw property, escaping each parameter value
 * through the property's own escaper. It then either folds the line or hands the value to the
 * quoted-printable encoder, and writes the result as UTF-8 without a byte-order mark. On the
 * reading side, ParseLine removes the name with one regex, and ParseParameters picks the
 * parameters out of the text before the first unquoted colon and returns the rest as the value.
 * CreateParameter splits and unescapes each parameter's values, and GetVersion finds the VERSION
 * line whose number later selects an escaper.
 */
using Actions;
using CalendarModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CalendarValues
{
    /// <summary>
    /// Non-public class containing common functions.
    /// </summary>
    internal class LineCodec
    {
        /// <summary>
        /// Characters allowed in property and parameter names: letters, digits, hyphen and dot; it
        /// is shared by the name regex and both parameter alternatives.
        /// </summary>
        private static readonly string NamePattern = "[a-zA-Z0-9-.]+";

        /// <summary>
        /// An unquoted parameter value is a run of characters other than colon, semicolon, hyphen
        /// and double quote, so the value stops at the delimiter that follows it.
        /// </summary>
        private static readonly string ValuePattern = "[^:;\\-\"]+";

        /// <summary>
        /// Passing false keeps the encoder from emitting a UTF-8 byte-order mark, so repeated
        /// writes into one stream don't put marks into the text.
        /// </summary>
        internal static readonly System.Text.Encoding Utf8NoBom = new System.Text.UTF8Encoding(false);

        /// <summary>
        /// Writes one line per property in list order, all under the same name, by calling
        /// WriteProperty for each.
        /// </summary>
        public static void WriteProperties(System.IO.Stream serializationStream, string nameString, List<GalsaZa.Collab.IRawProperty> properties, string version)
        {
            if (serializationStream == null)
                throw new ArgumentNullException("serializationStream");

            if (nameString == null)
                throw new ArgumentNullException("propertyName");

            if (properties == null)
                throw new ArgumentNullException("properties");

            foreach (GalsaZa.Collab.IRawProperty prop in properties)
                WriteProperty(serializationStream, nameString, prop, version);
        }

        /// <summary>
        /// Produces one serialized line (folded, or quoted-printable encoded) and appends it to the
        /// stream; a null property still reaches the fold and write steps with an empty builder.
        /// </summary>
        public static void WriteProperty(System.IO.Stream serializationStream, string nameString, GalsaZa.Collab.IRawProperty property, string version)
        {
            // We use this variable to prevent from the situation with several sequential empty lines when 
            // serializing components.
            bool addEmptyLine = false;

            if (serializationStream == null)
            {
                throw new ArgumentNullException("serializationStream");
            }

            if (nameString == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            // An END line closes a component, and only such lines may get the extra blank line
            // below.
            if (nameString == "END")
            {
                addEmptyLine = true;
            }

            var stringBuilder = new System.Text.StringBuilder();
            bool p = false;
            if (property != null)
            {
                // Write the property name
                stringBuilder.Append(nameString);

                foreach (GalsaZa.Collab.Parameter parameter in property.Parameters)
                {
                    stringBuilder.Append(';');
                    if (!string.IsNullOrEmpty(parameter.Name))
                    {
                        stringBuilder.AppendFormat("{0}=", parameter.Name);
                    }

                    var values = new List<string>();
                    for (int i = 0; i < parameter.Values.Count; i++)
                    {
                        // The cast requires every property passed here to derive from
                        // EscapedProperty, because escaping rules depend on the format and version
                        // it was created for.
                        values.Add(((EscapedProperty)property).EscapeParameter(parameter.Name, parameter.Values[i]));
                    }
                    // Write the parameter values separated by commas.
                    stringBuilder.Append(string.Join(",", values.ToArray()));
                }

                // QUOTED-PRINTABLE values cannot be longer than 75 chars per line.
                p = GalsaZa.Collab.QuotedPrintable.QuotedPrintablePresent(property);

                if (!p)
                {
                    stringBuilder.AppendFormat(":{0}", property.RawValue);
                }
                else
                {
                    // If a 'Charset' parameter is not specified, it is assumed to be 'US-ASCII'.
                    // http://www.w3.org/Protocols/rfc2616/rfc2616-sec7.html#sec7.1
                    var charset = property.Parameters["CHARSET"].Count() == 0 ? new System.Collections.Generic.List<string>() { "us-ascii" } : (System.Collections.Generic.List<string>)property.Parameters["CHARSET"];

                    // Special formatting for 'QUOTED-PRINTABLE' encoding.
                    stringBuilder.AppendFormat(":{0}{1}", GalsaZa.Collab.QuotedPrintable.Encode(property.RawValue, stringBuilder.Length + 1, charset.First()), SpecialChars.LineEnding);
                }
            }

            // When quoted-printable applies, the encoder has already added the line break and kept
            // lines short, so the text is not folded again.
            string res = stringBuilder.ToString();
            if (!p)
            {
                res = ContentParser.FoldLine(res, addEmptyLine);
            }

            // The blank line is added only for EscapedRawProperty, the escaper used for 1.x
            // calendars. It is skipped at the closing VCALENDAR, so nested components are
            // separated by a blank line while the calendar's final END is not.
            if (addEmptyLine && property is EscapedRawProperty)
            {
                if (!property.RawValue.Equals("VCALENDAR", StringComparison.OrdinalIgnoreCase))
                    res += SpecialChars.LineEnding;
            }

            // The writer is flushed but never disposed, because disposing a StreamWriter also
            // closes the caller's stream, which later properties still need.
            System.IO.StreamWriter o = new System.IO.StreamWriter(serializationStream, LineCodec.Utf8NoBom);
            o.Write(res);
            o.Flush();
        }

        /// <summary>
        /// Example: "TEL;TYPE=HOME:123" gives name TEL, one parameter TYPE=HOME and value "123";
        /// "SUMMARY:Lunch" has no ';' after the name, so parameters stay empty and the value is
        /// "Lunch".
        /// </summary>
        public static void ParseLine(string str, string version, GalsaZa.Collab.IComponent component, out string propertyName, out System.Collections.Generic.List<GalsaZa.Collab.Parameter> parameters, out string propertyValue)
        {
            // Split string to 2 parts - left and right.
            // Name precedes the delimiter character on the left and value goes after it.
            bool colonInBegin;
            var restOfStr = str;
            // restOfStr receives the text after the name and its delimiter; if no name matches at
            // the line start, the name is empty and the whole line stays as the value.
            propertyName = ReadPropertyName(restOfStr, out restOfStr, out colonInBegin);
            // Despite its name, this flag is true when a semicolon, not a colon, follows the name.
            if (colonInBegin)
            {
                parameters = ParseParameters(restOfStr, version, component, out restOfStr);
            }
            else
            {
                parameters = new System.Collections.Generic.List<GalsaZa.Collab.Parameter>();
            }
            // An empty char array makes TrimStart remove leading white space only.
            propertyValue = restOfStr.TrimStart(new char[] { });
        }

        // Serialization format version detection

        public static string GetVersion(IEnumerable<string> contentData)
        {
            var regex = new System.Text.RegularExpressions.Regex(
                @"^VERSION:[\s]*[0-9]+\.?[0-9]*$", RegexOptions.IgnoreCase);

            // The first line that matches wins, so a VERSION line from a nested component is
            // ignored if an earlier one matches.
            string detectedString = System.Linq.Enumerable.FirstOrDefault(contentData, it => regex.IsMatch(it) );
            if (detectedString == null)
            {
                throw new System.Runtime.Serialization.SerializationException("Undefined file version");
            }

            // Returns the text after the first colon unchanged, e.g. "VERSION:2.0" gives "2.0";
            // any white space the regex allowed after the colon is kept.
            return detectedString.Split(':')[1];
        }

        #region "var" file parsing

        /// <summary>
        /// Splits a raw parameter value into its list items, keeping the double quotes around
        /// quoted items.
        /// </summary>
        private static string[] SplitParameterValues(string value)
        {
            if (value.StartsWith("\"") && value.EndsWith("\""))
            {
                if (value.Contains("\",\""))
                {
                    // Example: "\"a\",\"b\",\"c\"" splits into `"a`, `b`, `c"`; the loop restores
                    // the quotes removed by the separator, giving `"a"`, `"b"`, `"c"`.
                    string[] imp1 = value.Split(new string[] { "\",\"" }, System.StringSplitOptions.None);
                    for (int imp2 = 0; imp2 < imp1.Length; imp2++)
                    {
                        if (imp2 == 0) imp1[imp2] = string.Format("{0}\"", imp1[imp2]);
                        else if (imp2 == imp1.Length - 1) imp1[imp2] = string.Format("\"{0}", imp1[imp2]);
                        else imp1[imp2] = string.Format("\"{0}\"", imp1[imp2]);
                    }

                    return imp1;
                }
                else
                {
                    // A fully quoted value with no quote-comma-quote separator stays a single
                    // item, even if it contains commas inside the quotes.
                    return new string[] { value };
                }
            }
            else
            {
                // AOL sometimes uses PREF; value be it's only a sign that this value is preferred, let's ignore it.
                if (value.Contains("PREF;"))
                {
                    value = value.Replace("PREF;", ""); 
                }
                // Unquoted values are split on every comma, e.g. "HOME,WORK" gives two items.
                return value.Split(',').ToArray();
            }
        }

        private static string ReadPropertyName(string str, out string restOfString, out bool hasParameters)
        {
            // The ^ anchor limits the match to the start of the line, so Replace below removes
            // only the name and its single delimiter.
            string pattern = string.Format(@"^(?<name>{0})[;:]", LineCodec.NamePattern);
            var regex = new Regex(pattern);
            Match nameDelimMatch = regex.Match(str);
            string propName = nameDelimMatch.Groups["name"].Value;
            restOfString = regex.Replace(str, string.Empty);
            // The delimiter is the last character of the match, so a ';' means parameters follow
            // before the value.
            hasParameters = nameDelimMatch.Value.EndsWith(";");
            return propName;
        }

        /// <summary>
        /// Returns the parsed parameters and sets restOfStr to the property value; v is the line
        /// with the name and its ';' already removed.
        /// </summary>
        private static System.Collections.Generic.List<GalsaZa.Collab.Parameter> ParseParameters(string v, string version, GalsaZa.Collab.IComponent component, out string restOfStr)
        {
            string parameterName = LineCodec.NamePattern;
            string valuePattern = LineCodec.ValuePattern;

            // Parameter regexp. Matches parameter='value;value'&parameter2='value' etc...
            string pattern = string.Format(@"(((?<name>{0})=)((?<value>(?:{1}))|(?<value>"".*"")|(?<value>{0}))(?!://)[;:])", parameterName, valuePattern);
            // The second alternative matches values with no "name=" part, as in
            // "TEL;HOME;WORK:555"; CreateParameter names these TYPE. In both alternatives, (?!://)
            // keeps a colon that starts "://" from being taken as the end of a value.
            pattern += string.Format(@"|((?<!:"".*)((?<value>(?:{1}))|(?<value>"".*"")|(?<value>{0}))(?!.*$"")(?!://)[;:])", parameterName, valuePattern);

            // Regexp to match whole string.
            var regex = new System.Text.RegularExpressions.Regex(pattern);
            MatchCollection paramMatches;

            if (v.Contains(":"))
            {
                // Usually the last part after the last ':' symbol matches the whole pattern.
                // But the first part might match the pattern without '"' symbols as well.
                // So we remove the last part before performing regexp match.
                // But a string can not end with ':' symbol so we consider it as an error and don't try to cut
                // the last part off.
                var vMatchResult = System.Text.RegularExpressions.Regex.Match(v, @"^([^"":]*(""[^""]*"")?)*:");
                // The regex stops at the first colon outside double quotes, so a value like
                // "TYPE=\"a:b\":x" gives "TYPE=\"a:b\":" as the part that holds the parameters; if
                // it does not match, the whole string is scanned.
                string wVars = vMatchResult.Success ? vMatchResult.Value : v;
                paramMatches = regex.Matches(wVars);
            }
            else
            {
                paramMatches = regex.Matches(v);
            }

            EscapedProperty propertyPrototype;
            if (component != null)
            {
                // With a known component, the component decides which escaper type its properties
                // use.
                propertyPrototype = (EscapedProperty) component.CreateRawProperty();
            }
            else
            {
                // We can't tell if a single property belongs to a calendar or card based on other
                // properties that it contains. We should check the strings manually here.
                string err = "Content string is invalid. Cannot detect which type of RawProperty to create.";
                // Without a component, the escaper is chosen from the text after the first colon,
                // which is expected to be the component type of a BEGIN line, combined with the
                // major version prefix.
                string[] ss = v.Split(':');
                if (ss.Length < 2)
                    throw new ArgumentException(err);
                string componentStart = ss[1].TrimEnd().ToUpper();

                // It is not possible to start line with VCALENDAR. By sudard line must start from: BEGIN:VCALENDAR
                if (componentStart == "VCALENDAR")
                {
                    if (version.StartsWith("1."))
                        propertyPrototype = new EscapedRawProperty();
                    else
                    {
                        if (version.StartsWith("2."))
                            propertyPrototype = new DefaultEscapedRawProperty();
                        else
                            throw new NotSupportedException(version + " version of calendar is not supported.");
                    }
                }
                else if (componentStart == "VCARD")
                {
                    if (version.StartsWith("2."))
                        propertyPrototype = new SemicolonEscaper();
                    else
                    {
                        if (version.StartsWith("3."))
                            propertyPrototype = new TextListEscaper();
                        else
                        {
                            if (version.StartsWith("4.")) propertyPrototype = new CaretEscaper();
                            else throw new NotSupportedException(version + " version of card is not supported.");
                        }
                    }
                }
                else
                {
                    throw new ArgumentException(err);
                }
            }

            // Each regex match becomes one Parameter, in order of appearance in the line.
            var rawParameters = System.Linq.Enumerable.ToList<GalsaZa.Collab.Parameter>(System.Linq.Enumerable.Select<System.Text.RegularExpressions.Match, GalsaZa.Collab.Parameter>(System.Linq.Enumerable.Cast<System.Text.RegularExpressions.Match>(paramMatches), it => CreateParameter(it, propertyPrototype)));

            // The value follows the first colon that is not inside quotes.
            if (v.Contains(":"))
            {
                // Removes everything up to and including the first unquoted colon; if the regex
                // does not match, Replace returns v unchanged.
                restOfStr = System.Text.RegularExpressions.Regex.Replace(v, @"^([^"":]*(""[^""]*"")?)*:", string.Empty);
            }
            else
            {
                int lastSemicolon = v.LastIndexOf(';');
                // Without a colon, the value is the text after the last ';', or all of v when
                // there is no ';' (index -1 plus 1 gives 0).
                restOfStr = v.Substring(lastSemicolon + 1);
            }
            return rawParameters;
        }

        private static GalsaZa.Collab.Parameter CreateParameter(Match match, EscapedProperty propertyPrototype)
        {
            // A match with no "name=" part gets the name TYPE, so "HOME" becomes TYPE=HOME.
            string name = match.Groups["name"].Value != "" ? match.Groups["name"].Value : "TYPE";
            // Values are split first and then each item is unescaped on its own by the chosen
            // prototype, which receives the parameter name.
            string[] values = SplitParameterValues(match.Groups["value"].Value);
            return new GalsaZa.Collab.Parameter()
            {
                Name = name,
                Values = values.Select(value => propertyPrototype.UnescapeParameter(name, value)).ToArray()
            };
        }

        #endregion "var" file parsing

    }
}
