// Stand-in for the Google Drive v3 client library (Google.Apis.Drive.v3, not served here): evaluates
// the part of the Drive search language ("q") the GSuite engine sends: name/mimeType = or != 'value',
// 'value' in parents, and/or/not and parentheses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using File = Google.Apis.Drive.v3.Data.File;

namespace Google.Apis.Drive.v3
{
    internal class DriveQuery
    {
        private readonly List<string> tokens = new List<string>();
        private readonly List<bool> quoted = new List<bool>();
        private int pos;

        private DriveQuery(string q)
        {
            for (int i = 0; i < q.Length;)
            {
                char c = q[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '\'')
                {
                    StringBuilder sb = new StringBuilder();
                    for (i++; i < q.Length && q[i] != '\''; i++)
                    {
                        if (q[i] == '\\' && i + 1 < q.Length) i++;
                        sb.Append(q[i]);
                    }
                    if (i >= q.Length) throw Invalid(q);
                    i++;
                    Add(sb.ToString(), true);
                }
                else if (c == '(' || c == ')' || c == '=') { Add(c.ToString(), false); i++; }
                else if (c == '!' && i + 1 < q.Length && q[i + 1] == '=') { Add("!=", false); i += 2; }
                else
                {
                    int start = i;
                    while (i < q.Length && (char.IsLetterOrDigit(q[i]) || q[i] == '_')) i++;
                    if (i == start) throw Invalid(q);
                    Add(q.Substring(start, i - start), false);
                }
            }
        }

        private void Add(string token, bool isQuoted)
        {
            tokens.Add(token);
            quoted.Add(isQuoted);
        }

        private static Exception Invalid(string q)
        {
            return DriveStore.Error(HttpStatusCode.BadRequest, "invalid", "Invalid Value: q=" + q);
        }

        /// <summary>Parses <paramref name="q"/> into a file filter; an empty query matches every file.</summary>
        internal static Func<File, bool> Parse(string q)
        {
            if (string.IsNullOrWhiteSpace(q)) return f => true;
            DriveQuery parser = new DriveQuery(q);
            Func<File, bool> result = parser.Or();
            if (parser.pos != parser.tokens.Count) throw Invalid(q);
            return result;
        }

        private bool IsWord(string word)
        {
            return pos < tokens.Count && !quoted[pos] && tokens[pos].Equals(word, StringComparison.OrdinalIgnoreCase);
        }

        private string Next()
        {
            if (pos >= tokens.Count) throw Invalid(string.Join(" ", tokens));
            return tokens[pos++];
        }

        private Func<File, bool> Or()
        {
            Func<File, bool> left = And();
            while (IsWord("or")) { pos++; Func<File, bool> l = left, r = And(); left = f => l(f) || r(f); }
            return left;
        }

        private Func<File, bool> And()
        {
            Func<File, bool> left = Term();
            while (IsWord("and")) { pos++; Func<File, bool> l = left, r = Term(); left = f => l(f) && r(f); }
            return left;
        }

        private Func<File, bool> Term()
        {
            if (IsWord("not")) { pos++; Func<File, bool> t = Term(); return f => !t(f); }
            if (IsWord("("))
            {
                pos++;
                Func<File, bool> inner = Or();
                if (!IsWord(")")) throw Invalid(string.Join(" ", tokens));
                pos++;
                return inner;
            }
            if (pos < tokens.Count && quoted[pos])
            {
                string value = Next();
                if (!IsWord("in")) throw Invalid(string.Join(" ", tokens));
                pos++;
                if (!Next().Equals("parents", StringComparison.Ordinal)) throw Invalid(string.Join(" ", tokens));
                return f => f.Parents != null && f.Parents.Contains(value);
            }
            string field = Next();
            string op = Next();
            bool valueQuoted = pos < tokens.Count && quoted[pos];
            string expected = Next();
            Func<File, string> get;
            // Only name and mimeType compared with = or != are accepted here. Other fields or
            // operators, such as trashed = false or name contains 'x', throw a 400 invalid error,
            // although the Drive service accepts them.
            if (field == "name") get = f => f.Name;
            else if (field == "mimeType") get = f => f.MimeType;
            else throw Invalid(string.Join(" ", tokens));
            if (!valueQuoted) throw Invalid(string.Join(" ", tokens));
            if (op == "=") return f => get(f) == expected;
            if (op == "!=") return f => get(f) != expected;
            throw Invalid(string.Join(" ", tokens));
        }
    }
}
