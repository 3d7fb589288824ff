using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;

namespace CalendarValues
{
    internal class ContentParser
    {
        /// <summary>
        /// Joins every line that follows an "AGENT" line starting an embedded object into that line, up to the end of the embedded object.
        /// </summary>
        /// <param name="p">a list of content lines</param>
        /// <returns>the same list, with embedded agent objects merged</returns>
        private static List<string> FixAgent(List<string> p)
        {
            for (int i = 0; i < p.Count(); i++)
            {
                if (p[i].StartsWith("AGENT"))
                {
                    if (i + 1 < p.Count && p[i + 1].StartsWith("BEGIN:"))
                    {
                        int j = i;
                        string current = string.Empty;

                        do
                        {
                            // An AGENT object that is never closed by an END line throws instead
                            // of running off the list.
                            if (j + 1 >= p.Count)
                                throw new SerializationException(_MSG_SPLIT);

                            // Each merged line gets a trailing "\n", so the embedded object keeps
                            // its line boundaries inside a single entry.
                            p[j] = p[j] + p[j + 1] + "\n";
                            current = p[j + 1];
                            p.RemoveAt(j + 1);
                        } while (!current.StartsWith("END:"));
                    }
                }
            }

            return p;
        }

        /// <summary>
        /// Joins every "quoted printable" line that was split with a soft line break and removes folding.
        /// </summary>
        /// <param name="p">content to process</param>
        /// <returns>content with all "quoted printable" lines joined and all folded lines unfolded</returns>
        private static string FixQP(string p)
        {
            string[] lines = p.Split(new string[] { _CRLF, "\n" }, StringSplitOptions.RemoveEmptyEntries);
            bool inQuotedPrintable = false;
            var resultLines = new List<string>();
            StringBuilder current = null;

            foreach (string line in lines)
            {
                if (!inQuotedPrintable)
                {
                    // The cheap Contains test comes first; the regex then checks that the marker
                    // lies in the property's name part, before the first colon that is outside
                    // double quotes.
                    if (line.Contains(':') && line.Contains("ENCODING=QUOTED-PRINTABLE:"))
                    {
                        Match match = Regex.Match(line, "^([^\":]*(\"[^\"]*\")?)*:");
                        if (match.Success && match.Value.Contains("ENCODING=QUOTED-PRINTABLE:"))
                        {
                            inQuotedPrintable = true;
                            current = new StringBuilder();
                        }
                    }
                }

                if (inQuotedPrintable)
                {
                    // A trailing "=" is a soft break: it is removed and the next raw line is
                    // appended, even when that next line is empty or a new property.
                    if (line.EndsWith("="))
                    {
                        current.Append(line.Substring(0, line.Length - 1));
                    }
                    else
                    {
                        current.Append(line);
                        inQuotedPrintable = false;
                        resultLines.Add(current.ToString());
                    }
                }
                else
                {
                    resultLines.Add(line);
                }
            }

            // Unfolding runs after the quoted-printable lines are joined, removing CR LF followed
            // by a space or a tab.
            var folding = new Regex(string.Format("(?:{0})|(?:{1})", _CRLFS, _CRLFT));
            return folding.Replace(string.Join(_CRLF, resultLines.ToArray()), string.Empty);
        }

        #region Split

        private static readonly string _CRLF = string.Format("{0}{1}", SpecialChars.CarriageReturn, SpecialChars.LineFeed);
        private static readonly string _CRLFS = string.Format("{0}{1}{2}", SpecialChars.CarriageReturn, SpecialChars.LineFeed, SpecialChars.Space);
        private static readonly string _CRLFT = string.Format("{0}{1}{2}", SpecialChars.CarriageReturn, SpecialChars.LineFeed, SpecialChars.Tab);
        private static readonly string _TB = string.Format("{0}{1}{2}", "=", SpecialChars.CarriageReturn, SpecialChars.LineFeed);
        private static readonly string _MSG_SPLIT = "Can not deserialize object, invalid format. This class can deserialize only vCard and iCalendar objects from given string.";
        private static readonly int _PERIOD = 75;

        /// <summary>
        /// Splits a line into parts of at most 75 characters, separated by folding line breaks.
        /// </summary>
        /// <param name="content">Line to fold.</param>
        /// <param name="noLineEnding">When true, no line break is appended at the end.</param>
        public static string FoldLine(string content, bool noLineEnding)
        {
            if (content == null)
                throw new ArgumentNullException("content");

            if (content.Length <= _PERIOD)
            {
                if (noLineEnding)
                    return content;

                return content + _CRLF;
            }

            var builder = new StringBuilder();

            // Each chunk after the first is preceded by CR LF and a space, e.g. a 160-character
            // line becomes parts of 75, 75 and 10.
            for (int i = 0; i < content.Length; i += _PERIOD)
            {
                int length = Math.Min(content.Length - i, _PERIOD);
                bool lastPart = content.Length - i <= _PERIOD;
                builder.AppendFormat("{0}{1}", content.Substring(i, length), lastPart ? string.Empty : _CRLFS);
            }

            if (!noLineEnding)
            {
                builder.Append(_CRLF);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Returns the content as a list of lists of strings, where each inner list holds the lines of a separate vCard or iCalendar object.
        /// </summary>
        /// <param name="p">Content to be split into separate list elements holding the objects.</param>
	    /// <exception cref="SerializationException">The content does not start with BEGIN or does not end with END.</exception>
        public static IEnumerable<List<string>> ParseContent(string p)
        {
            p = FixQP(p);
            string[] content = p.Split(new string[] { _CRLF, "\n" }, StringSplitOptions.RemoveEmptyEntries);
            var result = new List<List<string>>();

            for (int i = 0; i < content.Count();)
            {
                var lineList = new List<string>();
                int start = i;

                // The checks use the first and last lines of the whole content rather than the
                // current object, so they are the same on every pass.
                if (!content[0].StartsWith("BEGIN") || !content[content.Count() - 1].StartsWith("END"))
                {
                    throw new SerializationException(_MSG_SPLIT);
                }

                if (content[i].StartsWith("BEGIN:VCALENDAR"))
                {
                    split_iCalendar(ref content, ref i, ref lineList);
                }
                else
                {
                    SplitVCard(ref content, ref i, ref lineList);
                }

                // If no line was consumed the loop would never end, so this throws instead.
                if (i == start)
                {
                    throw new SerializationException(_MSG_SPLIT);
                }

                FixAgent(lineList);
                result.Add(lineList);
            }

            return result;
        }

        private static void SplitVCard(ref string[] content, ref int i, ref List<string> lineList)
        {
            int depth = 0;
            bool enter = true;

            while (true)
            {
                if (enter)
                {
                    if (i >= content.Length)
                        throw new SerializationException(_MSG_SPLIT);

                    // "AGENT:BEGIN:..." is split into "AGENT:" and "BEGIN:...", so the embedded
                    // BEGIN raises the depth and FixAgent can merge it later.
                    if (content[i].StartsWith("AGENT:BEGIN:"))
                    {
                        var list = content.ToList();
                        string item = content[i];
                        list.RemoveAt(i);
                        list.InsertRange(i, new string[] { "AGENT:", item.Substring(6, item.Length - 6) });
                        content = list.ToArray();
                    }

                    if (content[i].StartsWith("BEGIN"))
                    {
                        depth++;
                        lineList.Add(content[i]);
                        i = i + 1;
                        continue;
                    }

                    enter = false;
                }

                // Returns once the outermost END has been consumed.
                if (depth == 0)
                    return;

                if (i >= content.Length)
                    throw new SerializationException(_MSG_SPLIT);

                if (!content[i].StartsWith("END"))
                {
                    lineList.Add(content[i]);
                    i = i + 1;
                    enter = true;
                    continue;
                }

                lineList.Add(content[i]);
                i = i + 1;
                depth--;
            }
        }

        /// <summary>
        /// Collects the lines of the current iCalendar object, including nested objects, into the passed list.
        /// </summary>
        /// <param name="content">Content to be split into a seperate list elements holding calendar objects.</param>
        /// <param name="i">Index of the current line read.</param>
        /// <param name="list">List of all the entries of the current calendar.</param>
        private static void split_iCalendar(ref string[] content, ref int i, ref List<string> list)
        {
            // A calendar object must open with BEGIN, otherwise the depth would never rise and a
            // single line would be taken.
            if (!content[i].StartsWith("BEGIN")) throw new SerializationException("First line of passed content is not starting with 'BEGIN'");

            int depth = 0;

            do
            {
                if (i >= content.Length)
                    throw new SerializationException(_MSG_SPLIT);

                string line = content[i];
                list.Add(line);
                i = i + 1;

                // BEGIN and END lines are counted, so nested components such as VEVENT stay inside
                // the same calendar.
                if (line.StartsWith("BEGIN"))
                    depth++;
                else if (line.StartsWith("END"))
                    depth--;
            } while (depth > 0);
        }

        #endregion
    }
}
